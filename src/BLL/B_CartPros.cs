using System.Data;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    public class B_CartPros
    {
        public void Add(M_CartPros info)
        {
            SqlHelper.ExecuteNonQuery("INSERT INTO CartPros (CartID, ProID, Pronum, Shijia, Danwei, Proname, AllMoney, Username, Bindpro, ProSeller, Addtime) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)",
                info.CartID, info.ProID, info.Pronum, info.Shijia, info.Danwei, info.Proname, info.AllMoney, info.Username, info.Bindpro, info.ProSeller, info.Addtime);
        }

        /// <summary>
        /// The items of the cart with that ID.
        /// </summary>
        public DataTable GetShopCarID(int cartID)
        {
            // ORDER BY ID gives the items a fixed order on every request.
            return SqlHelper.ExecuteTable("SELECT * FROM CartPros WHERE CartID=@p0 ORDER BY ID", cartID);
        }

        /// <summary>
        /// Deletes the item with that ID when it is the user's; true when it was deleted.
        /// </summary>
        public bool DeleteByID(int id, string username)
        {
            // The Username condition means another user's item ID deletes nothing and returns
            // false. A repeat delete of the same ID also returns false.
            return SqlHelper.ExecuteNonQuery("DELETE FROM CartPros WHERE ID=@p0 AND Username=@p1", id, username) > 0;
        }
    }
}
