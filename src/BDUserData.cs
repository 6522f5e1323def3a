/*
 * Keeps user account records in one static in-memory list that every caller shares, addressed by
 * position. Get returns a copy of a stored record, or a placeholder record when the index is out
 * of range. The three Set overloads either replace an existing slot or append one or many records.
 * Delete removes a slot and shifts later records down. Because BDUser is a struct, a record
 * changed after Get must be written back with Set(user, index).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BoxAddons
{
    public struct BDDetail
    {
        public string Genter;
        public string PlaceOfNow;
        public string PlaceOfBirth;
        public string Profile;
        public string Age;
        public string PostNum;
        public string Fans;
        public string Concern;
        public string TBNum;
    };
    public struct BDUMsg
    {
        public string Email;
        public string Phone;
        public string User_Portrait;
        public BDDetail User_Detail;
    };
    public struct BDUser
    {
        public string Name;//用户名
        public string PassWord;//密码
        public string BDUSS;//百度BDUSS
        public BDUMsg BDUMsg;//用户消息
    };
    public class BDUserData
    {
        public static int DIndex;

        /// <summary>
        /// Positions in this list are the indexes used by Get, Set and Delete, so removing an entry
        /// renumbers every entry after it.
        /// </summary>
        public static List<BDUser> __BDUserArray = new List<BDUser>();
        //*****用户数据管理器****
        public static BDUser Get(int index)
        {
            // The placeholder is built on every call, even for valid indexes. Its account fields
            // hold the text "null" and its message fields hold empty strings.
            BDUser _BDUser = new BDUser()
            {
                Name = "null",
                PassWord = "null",
                BDUSS = "null",//百度BDUSS
                BDUMsg = new BDUMsg()
                {
                    User_Portrait = "",
                    Phone = "",
                    Email = "",
                    User_Detail = new BDDetail() { Age = "", Concern = "", Fans = "", Genter = "", PlaceOfBirth = "", PlaceOfNow = "",
                        PostNum = "", Profile = "", TBNum = "" }
                }
            };
            // Example: with 3 records, index -1 or 3 returns the placeholder and index 2 returns
            // the last record.
            if (index < 0 || index >= __BDUserArray.Count) return _BDUser;
            return __BDUserArray[index];
        }
        public static void Set(BDUser _BDUser, int index)
        {
            // An out-of-range index is ignored without error, so this overload never grows the
            // list; use Set(BDUser) to append.
            if (index < 0 || index >= __BDUserArray.Count) return;
            __BDUserArray[index] = _BDUser;
        }
        public static void Set(BDUser _BDUser)
        {
            __BDUserArray.Add(_BDUser);
        }
        public static void Set(List<BDUser> List_BDUser)
        {
            // A null list is ignored, and an empty list adds nothing.
            if (List_BDUser == null) return;
            __BDUserArray.AddRange(List_BDUser);
        }
        public static void Delete(int index)
        {
            if (index < 0 || index >= __BDUserArray.Count) return;
            __BDUserArray.RemoveAt(index);
        }
    }
}
