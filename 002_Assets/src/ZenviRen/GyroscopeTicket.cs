/*
 * Marks one user of the gyroscope, with tickets issued and taken back by GyroscopeManager. The
 * parameterless constructor yields an unavailable ticket with ID -1. Discard withdraws an
 * available ticket once and does nothing on later calls.
 */
using ClientMV;

namespace ZenviRen {
    public class GyroscopeTicket
    {
        public GyroscopeTicket() {
            this.BelongedDomain = GyroscopeUseDomain.DefaultGyro;
            this.ID = -1;
            this.IsAvailable = false;
        }

        public GyroscopeTicket(GyroscopeUseDomain belongedDomain, int id) {
            this.BelongedDomain = belongedDomain;
            this.IsAvailable = true;
            this.ID = id;
        }

        public GyroscopeUseDomain BelongedDomain { get; private set; }
        public bool IsAvailable { get; private set; }
        public int ID { get; private set; }

        public void Discard() {
            if (this.IsAvailable) {
                this.IsAvailable = false;
                GyroscopeManager.WithdrawTicket(this);
            }
        }

        /// <summary>
        /// Both factory methods only forward to GyroscopeManager.IssueTicket.
        /// </summary>
        public static GyroscopeTicket IssueNewTicket() {
            return GyroscopeManager.IssueTicket();
        }

        public static GyroscopeTicket IssueNewTicket(GyroscopeUseDomain domain) {
            return GyroscopeManager.IssueTicket(domain);
        }
    }
}
