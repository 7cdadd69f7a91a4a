/*
 * Renders the WML shopping-cart card for a user identified by the posted "log" value, and handles
 * three requests on one page: adding a product (a "pid" is posted), listing the cart, and checking
 * out (a "menu" value is posted). The cart is tracked by an order number held in the "Shopby"
 * cookie. That number finds the cart row through bcart.FondCartno, and the cart's numeric id then
 * finds its item lines through bcartpros.GetShopCarID. Adding an item creates the cookie and the
 * cart row when they are missing, inserts one item line and rewrites the cart totals. Checkout
 * deducts the cart total from the user's UserPoint balance and expires the cookie so that the next
 * purchase starts a new cart.
 */
using System;
using System.Data;
using EvreTix.BLL;
using System.Data.SqlClient;
using EvreTix.Components;
using EvreTix.Common;
using EvreTix.Model;
using System.Web;
using System.Web.SessionState;

public partial class Wap_Shop_Cart : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Business-layer helpers; ASP.NET builds a new page instance for each request, so these are
    /// never shared between requests.
    /// </summary>
    protected B_User buser = new B_User();
    protected B_CartPros bcartpros = new B_CartPros();
    protected B_Cart bcart = new B_Cart();
    protected B_Products bpro = new B_Products();
    protected void Page_Load(object sender, EventArgs e)
    {
        // The deck header is written first, and every branch below writes inside the single
        // paragraph that is closed at the end of the method.
        Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
        Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
        Response.Write("<wml>");
        Response.Write("<card id=\"main\" title=\"网上商城\">");
        Response.Write("<p align=\"left\">");
        // A missing log becomes "-1", which splits into one part, so the not-logged-in branch is
        // taken. A value such as "abc_123" splits into exactly two parts and counts as logged in;
        // "a_b_c" gives three parts and does not.
        string log = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        string[] strusername = log.ToString().Split('_');
        // The split happens before encoding, so strusername holds the raw parts used for lookups,
        // while the encoded log is what gets written into every postfield attribute.
        log = HttpUtility.HtmlEncode(log);
        if (strusername.Length == 2)
        {
            Response.Write("<anchor>" + SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
            Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
            Response.Write("</go></anchor> | ");
            Response.Write("<anchor>我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
            Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
            Response.Write("</go></anchor>");
            Response.Write(" | <anchor>论坛<go href=\"/Wap/WapForum/Default.aspx\" method=\"post\">");
            Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
            Response.Write("</go></anchor> | ");
            Response.Write("<anchor>退出<go href=\"/Wap/OutLogin.aspx\" method=\"post\">");
            Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
            Response.Write("</go>");
            Response.Write("</anchor>");
            // This user record supplies the UserPoint balance that gates both adding items and
            // checkout.
            M_UserInfo musers = buser.GetUserIDByUserName(strusername[0]);
            // Any non-empty "menu" value selects the checkout branch; the cart's submit link posts
            // menu=buy.
            if (string.IsNullOrEmpty(Request.Form["menu"]))
            {
                if (!string.IsNullOrEmpty(Request.Form["pid"]))
                {
                    int pid = DataConverter.CLng(Request.Form["pid"]);
                    M_Products mpro = bpro.GetproductByid(pid);
                    // Only a product that was found and has a positive ID is added; otherwise the
                    // page falls through to the cart listing.
                    if (mpro != null && mpro.ID > 0)
                    {
                        // The comparison is strict: with 50 points and a LinPrice of 50, the
                        // insufficient-coins message is shown instead of adding the item.
                        if (musers.UserPoint > mpro.LinPrice)
                        {
                            #region 生成购物车号
                            // A new order number is made only when the cookie or its OrderNo value
                            // is missing or empty, so repeated adds reuse the same cart.
                            if (HttpContext.Current.Request.Cookies["Shopby"] == null || HttpContext.Current.Request.Cookies["Shopby"]["OrderNo"] == null || HttpContext.Current.Request.Cookies["Shopby"]["OrderNo"] == "")
                            {
                                // The date and time components are concatenated without zero
                                // padding and then passed through StringHelper.MD5A. The cookie
                                // value joins three MD5A results with hyphens: one from this
                                // string, one from the current time string, and one from the
                                // username.
                                string DateStr = "CT" + Convert.ToString(DateTime.Now.Year) + Convert.ToString(DateTime.Now.Month) + Convert.ToString(DateTime.Now.Day) + Convert.ToString(DateTime.Now.Hour) + Convert.ToString(DateTime.Now.Minute) + Convert.ToString(DateTime.Now.Second) + DateTime.Now.Millisecond.ToString();
                                string datePart = StringHelper.MD5A(DateStr, 10, 6);
                                string timePart = StringHelper.MD5A(DateTime.Now.ToString(), 5, 10);
                                string userPart = StringHelper.MD5A(strusername[0], 5, 10);
                                HttpContext.Current.Response.Cookies["Shopby"]["OrderNo"] = datePart + "-" + timePart + "-" + userPart;
                                HttpContext.Current.Request.Cookies.Add(HttpContext.Current.Response.Cookies["Shopby"]);
                            }
                            #endregion

                            M_Cart Car = new M_Cart();
                            int id1 = 0;
                            string ShopOrderNo = HttpContext.Current.Request.Cookies["Shopby"]["OrderNo"];
                            int id; //购物车ID 
                            string Username;
                            string Cartid;    //购物车号
                            int Userid;
                            DateTime Addtime;
                            string Getip;
                            double AllMoney;   //购物车的总价
                            int Pronum;   //购物车总数
                            // When no cart row exists, one is inserted with zero totals and Userid
                            // 0. It is then read back, because the id the store assigns is needed
                            // to link the item line to the cart.
                            DataTable DT = bcart.FondCartno(ShopOrderNo);
                            if (DT.Rows.Count < 1)
                            {
                                Car.id = 0;
                                Car.Username = strusername[0];
                                Car.Cartid = ShopOrderNo;
                                Car.Userid = id1;
                                Car.Addtime = DateTime.Now;
                                Car.AllMoney = 0;
                                Car.Pronum = 0;
                                bcart.Add(Car);
                                DataTable DT1 = bcart.FondCartno(ShopOrderNo);
                                id = DataConverter.CLng(DT1.Rows[0]["id"].ToString());             //购物车ID 
                                Username = DT1.Rows[0]["Username"].ToString();
                                Cartid = DT1.Rows[0]["Cartid"].ToString();    //购物车号
                                Userid = DataConverter.CLng(DT1.Rows[0]["Userid"].ToString());
                                Addtime = DataConverter.CDate(DT1.Rows[0]["Addtime"].ToString());
                                Getip = DT1.Rows[0]["Getip"].ToString();
                                AllMoney = DataConverter.CDouble(DT1.Rows[0]["AllMoney"].ToString());   //购物车的总价
                                Pronum = DataConverter.CLng(DT1.Rows[0]["Pronum"].ToString());   //购物车总数
                            }
                            else
                            {
                                id = DataConverter.CLng(DT.Rows[0]["id"].ToString());             //购物车ID 
                                Username = DT.Rows[0]["Username"].ToString();
                                Cartid = DT.Rows[0]["Cartid"].ToString();    //购物车号
                                Userid = DataConverter.CLng(DT.Rows[0]["Userid"].ToString());
                                Addtime = DataConverter.CDate(DT.Rows[0]["Addtime"].ToString());
                                Getip = DT.Rows[0]["Getip"].ToString();
                                AllMoney = DataConverter.CDouble(DT.Rows[0]["AllMoney"].ToString());   //购物车的总价
                                Pronum = DataConverter.CLng(DT.Rows[0]["Pronum"].ToString());   //购物车总数
                            }
                            // Each add creates an item line with quantity 1, priced at the
                            // product's LinPrice, with a line total of price × 1.
                            M_CartPros mcart = new M_CartPros();
                            mcart.Addtime = DateTime.Now;
                            mcart.CartID = id;
                            mcart.ProID = mpro.ID;
                            mcart.Pronum = 1;
                            mcart.Shijia = mpro.LinPrice;
                            mcart.Danwei = mpro.ProUnit;
                            mcart.Proname = mpro.Proname;
                            mcart.AllMoney = mpro.LinPrice * mcart.Pronum;
                            mcart.Username = strusername[0];
                            mcart.Bindpro = "";
                            mcart.ProSeller = mpro.ProSeller;
                            bcartpros.Add(mcart);
                            // Passes the product's current Stock value along with its ID.
                            bpro.ProUpStock(mpro.ID, mpro.Stock);
                            // Car is reused to write back the cart with the values read from the
                            // row, with this item's amount and count added to them. For example, a
                            // cart at 30 with 2 items, plus an item at 12.5, becomes 42.5 with 3
                            // items.
                            Car.id = id;
                            Car.Username = Username;
                            Car.Cartid = Cartid;
                            Car.Userid = Userid;
                            Car.Addtime = Addtime;
                            Car.AllMoney = AllMoney + mcart.AllMoney;
                            Car.Pronum = Pronum + mcart.Pronum;
                            bcart.Update(Car);
                        }
                        else
                        {
                            Response.Write("<br/>对不起,您的金币不足,请充值!<anchor>返回列表<go href='Default.aspx'>");
                            Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                            Response.Write("</go></anchor>");
                        }
                    }
                }
                // The listing also runs after an add, so the response shows the updated cart; with
                // no cookie, nothing is listed.
                if (HttpContext.Current.Request.Cookies["Shopby"] != null && HttpContext.Current.Request.Cookies["Shopby"]["OrderNo"] != null && !string.IsNullOrEmpty(HttpContext.Current.Request.Cookies["Shopby"]["OrderNo"]))
                {
                    string ShopOrderNo = HttpContext.Current.Request.Cookies["Shopby"]["OrderNo"];
                    DataTable dt = bcart.FondCartno(ShopOrderNo);
                    if (dt.Rows.Count > 0)
                    {
                        int cartID = DataConverter.CLng(dt.Rows[0]["id"]);
                        DataTable ct = bcartpros.GetShopCarID(cartID);
                        if (ct != null && ct.Rows.Count > 0)
                        {
                            Response.Write("<table columns='4'>");
                            Response.Write("<tr><td>名称</td><td>数量</td><td>价格</td><td>操作</td></tr>");
                            foreach (DataRow dr in ct.Rows)
                            {
                                // Product fields are written into the markup as stored.
                                Response.Write("<tr><td>" + dr["Proname"] + "</td><td>" + dr["Pronum"] + "</td>");
                                Response.Write("<td>" + dr["Shijia"] + "</td><td><anchor>删除<go href='DeleteCart.aspx' method='post'>");
                                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                                Response.Write("<postfield name=\"id\" value=\"" + dr["ID"] + "\"/>");
                                Response.Write("</go></anchor></td></tr>");
                            }
                            // The displayed total is recomputed from the item lines' AllMoney
                            // column rather than taken from the cart row.
                            double Allmoney = 0;
                            for (int i = 0; i < ct.Rows.Count; i++)
                            {
                                Allmoney = Allmoney + Convert.ToDouble(ct.Rows[i]["AllMoney"]);
                            }
                            // ".00" is appended only when there is no decimal point: 42 becomes
                            // "42.00", but 42.5 stays "42.5".
                            Allmoney = Math.Round(Allmoney, 2);
                            string xjallmoney = Allmoney.ToString();
                            if (xjallmoney.IndexOf(".") == -1)
                            {
                                xjallmoney = xjallmoney + ".00";
                            }
                            Response.Write("<tr><td colspan='3'>总价:" + xjallmoney + "</td><td> </td></tr>");
                            // Strict comparison again: the submit link appears only when the
                            // balance exceeds the total; an equal balance gets the recharge
                            // message.
                            if (musers.UserPoint > DataConverter.CDouble(xjallmoney))
                            {
                                Response.Write("<tr><td colspan='3'><anchor>提交<go href='Cart.aspx' method='post'>");
                                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                                Response.Write("<postfield name=\"menu\" value=\"buy\"/>");
                                Response.Write("<postfield name=\"money\" value=\"" + xjallmoney + "\"/>");
                                Response.Write("</go></anchor></td><td><anchor> 继续购买<go href=\"Default.aspx\" method=\"post\">");
                                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                                Response.Write("</go></anchor></td></tr>");
                                Response.Write("</table>");
                            }
                            else
                            {
                                Response.Write("</table>");
                                Response.Write("<br/>对不起,您的金币只剩" + musers.UserPoint + " 无法购买,请充值!<anchor>返回列表<go href='Default.aspx'>");
                                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                                Response.Write("</go></anchor>");
                            }
                        }
                    }
                }
            }
            else
            {
                // The amount charged comes from bcart.GetAllMoney for the cookie's order number. A
                // missing cookie passes "", and a null OrderNo plus "" also becomes "".
                double money = bcart.GetAllMoney(HttpContext.Current.Request.Cookies["Shopby"] == null ? "" : HttpContext.Current.Request.Cookies["Shopby"]["OrderNo"] + "");
                // Unlike the listing check, an equal balance passes here: 42.5 points against a
                // total of 42.5 leaves 0.
                if (musers.UserPoint < money)
                {
                    Response.Write("<br/>对不起,您的金币不足,请充值!<anchor>返回列表<go href='Default.aspx'>");
                    Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                    Response.Write("</go></anchor>");
                }
                else
                {
                    // The balance is reduced in memory first and then persisted through
                    // UpdateUserPoint.
                    musers.UserPoint = musers.UserPoint - money;
                    buser.UpdateUserPoint(musers.UserPoint, musers.UserID);
                    // Setting a past expiry tells the browser to drop the cookie, so the next add
                    // generates a new order number and a new cart row.
                    HttpContext.Current.Response.Cookies["Shopby"].Expires = DateTime.Now.AddDays(-1);
                }
            }
        }
        else
        {
            Response.Write("<br/>您还没登录,请先登录! <a href='/Wap/Waplogin.aspx'>   登录</a>");
        }
        // The closing tags are written on every path, including the not-logged-in one.
        Response.Write("</p>");
        Response.Write("</card>");
        Response.Write("</wml>");
    }

}
