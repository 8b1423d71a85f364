/*
 * Login-related messages. Each Login_ class nests an Arg with the request arguments and a Ret with
 * the result, and both implement DrasaBex.IJsonMessage. Constructors assert that required
 * reference fields are not null before storing them, while optional ones such as the ParcelOutput
 * parcel are stored unchecked. CardLevelUpCost and LoginRewardData are plain value holders whose
 * constructors copy their arguments into public fields.
 */
using EvtaRel;

namespace ClientMV.Protocol {
    public class Login_ReadEventNews {
        /// <summary>
        /// Has no fields because this request takes no arguments.
        /// </summary>
        public class Arg : DrasaBex.IJsonMessage {
        }

        public class Ret : DrasaBex.IJsonMessage {
            public Ret(System.Collections.Generic.List<EventNewsItem> news) {
                // Because news is asserted not null, callers pass an empty list when there is
                // nothing to report.
                DrasaBex.Assert.IsNotNull(news, "must not be null: news List<EventNewsItem>");
                this.news = news;
            }

            public System.Collections.Generic.List<EventNewsItem> news;
        }
    }

    public class Login_ReceiveTenCouponItem {
        public class Arg : DrasaBex.IJsonMessage {
            /// <summary>
            /// Each argument is asserted not null just before it is stored.
            /// </summary>
            public Arg(string toyToken, string coupon) {
                DrasaBex.Assert.IsNotNull(toyToken, "must not be null: toyToken string");
                this.toyToken = toyToken;

                DrasaBex.Assert.IsNotNull(coupon, "must not be null: coupon string");
                this.coupon = coupon;
            }

            public string toyToken;
            public string coupon;
        }

        public class Ret : DrasaBex.IJsonMessage {
            public Ret(DrasaBex.DocumentPatch userPatch) {
                DrasaBex.Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
                this.userPatch = userPatch;
            }

            public DrasaBex.DocumentPatch userPatch;
        }
    }

    public class Login_ReceiveExtraExpReward {
        public class Arg : DrasaBex.IJsonMessage {
        }

        public class Ret : DrasaBex.IJsonMessage {
            /// <summary>
            /// Only userPatch is asserted not null; parcel is unchecked, so a Ret can carry a null
            /// parcel.
            /// </summary>
            public Ret(DrasaBex.DocumentPatch userPatch, ParcelOutput parcel) {
                DrasaBex.Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
                this.userPatch = userPatch;
                this.parcel = parcel;
            }

            public DrasaBex.DocumentPatch userPatch;
            public ParcelOutput parcel;
        }
    }

    public class CardLevelUpCost {
        public int extra;
        public int gold;

        public CardLevelUpCost(int extra, int gold) {
            this.extra = extra;
            this.gold = gold;
        }
    }

    /// <summary>
    /// Unlike AttendanceRewardData, the product types here are ProductType values and the first
    /// count is a required int; only the second count may be null.
    /// </summary>
    public class LoginRewardData {
        public LoginRewardData(
            string Id,
            string Name,
            int Index,
            System.DateTime? StartDay,
            ProductType ProductType1,
            string ProductName1,
            int ProductCount1,
            ProductType ProductType2,
            string ProductName2,
            int? ProductCount2
        ) {
            this.Id = Id;
            this.Name = Name;
            this.Index = Index;
            this.StartDay = StartDay;
            this.ProductType1 = ProductType1;
            this.ProductName1 = ProductName1;
            this.ProductCount1 = ProductCount1;
            this.ProductType2 = ProductType2;
            this.ProductName2 = ProductName2;
            this.ProductCount2 = ProductCount2;
        }

        public string Id;
        public string Name;
        public int Index;
        public System.DateTime? StartDay;
        public ProductType ProductType1;
        public string ProductName1;
        public int ProductCount1;
        public ProductType ProductType2;
        public string ProductName2;
        public int? ProductCount2;
    }
}
