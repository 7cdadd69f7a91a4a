/*
 * Reads and writes the Products table for the shop's pages. It lists every row, loads one row into
 * an M_Products with each column run through DataConverter, and overwrites a product's stock
 * count.
 */
using System.Data;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    public class B_Products
    {
        /// <summary>
        /// All products, newest first.
        /// </summary>
        public DataTable GetProductAll()
        {
            return SqlHelper.ExecuteTable("SELECT * FROM Products ORDER BY ID DESC");
        }

        /// <summary>
        /// The product with that ID, or an empty one (ID 0) when there is none.
        /// </summary>
        public M_Products GetproductByid(int id)
        {
            // Returned as is when no row matches, so callers test ID for 0 rather than null.
            M_Products info = new M_Products();
            DataTable dt = SqlHelper.ExecuteTable("SELECT * FROM Products WHERE ID=@p0", id);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                info.ID = DataConverter.CLng(dr["ID"]);
                info.Proname = dr["Proname"].ToString();
                info.LinPrice = DataConverter.CDouble(dr["LinPrice"]);
                info.Proinfo = dr["Proinfo"].ToString();
                info.ProUnit = dr["ProUnit"].ToString();
                info.ProSeller = dr["ProSeller"].ToString();
                info.Stock = DataConverter.CLng(dr["Stock"]);
            }
            return info;
        }

        public void ProUpStock(int id, int stock)
        {
            // Values bind by argument position, so id is @p0 and stock is @p1 even though the SQL
            // names them in the other order.
            SqlHelper.ExecuteNonQuery("UPDATE Products SET Stock=@p1 WHERE ID=@p0", id, stock);
        }
    }
}
