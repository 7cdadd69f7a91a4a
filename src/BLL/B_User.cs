using System.Data;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    public class B_User
    {
        /// <summary>
        /// The user of that name, or an empty one (UserID 0, UserPoint 0) when there is none.
        /// </summary>
        public M_UserInfo GetUserIDByUserName(string userName)
        {
            M_UserInfo info = new M_UserInfo();
            DataTable dt = SqlHelper.ExecuteTable("SELECT UserID, UserPoint FROM Users WHERE UserName=@p0", userName);
            if (dt.Rows.Count > 0)
            {
                info.UserID = DataConverter.CLng(dt.Rows[0]["UserID"]);
                // A missing user leaves 0 points, which no purchase can pass.
                info.UserPoint = DataConverter.CDouble(dt.Rows[0]["UserPoint"]);
            }
            return info;
        }

        /// <summary>
        /// This sets the balance and does not add to it. The caller passes the new total, and point
        /// comes before userID.
        /// </summary>
        public void UpdateUserPoint(double point, int userID)
        {
            SqlHelper.ExecuteNonQuery("UPDATE Users SET UserPoint=@p0 WHERE UserID=@p1", point, userID);
        }
    }
}
