/*
 * Plain data record of a user: id, names, profile image, level and donation count.
 */
using System;

namespace ClientMV
{
    public class DonationUser
    {
        public Int64 UserId;
        public String UserName;
        public String CardName;
        public Int32 DonationCount;
        public String ProfileImage;
        public Int32 UserLevel;
    }
}
