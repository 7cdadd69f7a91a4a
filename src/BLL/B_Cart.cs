using System;
using System.Data;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    public class B_Cart
    {
        /// <summary>
        /// The cart whose cart number is cartid.
        /// </summary>
        public DataTable FondCartno(string cartid)
        {
            return SqlHelper.ExecuteTable("SELECT * FROM Cart WHERE Cartid=@p0", cartid);
        }

        /// <summary>
        /// The total of the items of the cart whose cart number is cartid, rounded to cents as the cart shows it.
        /// </summary>
        public double GetAllMoney(string cartid)
        {
            // COALESCE makes an empty cart, or an unknown cart number, total 0 instead of NULL.
            // The join matches items on Cart.id, not on the cart number.
            DataTable dt = SqlHelper.ExecuteTable("SELECT COALESCE(SUM(p.AllMoney), 0) FROM CartPros p JOIN Cart c ON c.id=p.CartID WHERE c.Cartid=@p0", cartid);
            // Rounding hides double error. Tea 12.5 plus Pen 30 gives 42.5, and a sum of 0.1 and
            // 0.2 shows as 0.3.
            return Math.Round(DataConverter.CDouble(dt.Rows[0][0]), 2);
        }

        public void Add(M_Cart info)
        {
            SqlHelper.ExecuteNonQuery("INSERT INTO Cart (Username, Cartid, Userid, Addtime, AllMoney, Pronum) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                info.Username, info.Cartid, info.Userid, info.Addtime, info.AllMoney, info.Pronum);
        }

        public void Update(M_Cart info)
        {
            // Rows are matched on id, so a changed Cartid renumbers this row and adds none.
            SqlHelper.ExecuteNonQuery("UPDATE Cart SET Username=@p0, Cartid=@p1, Userid=@p2, Addtime=@p3, AllMoney=@p4, Pronum=@p5 WHERE id=@p6",
                info.Username, info.Cartid, info.Userid, info.Addtime, info.AllMoney, info.Pronum, info.id);
        }
    }
}
