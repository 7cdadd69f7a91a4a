/*
 * Renders the WML product list. Navigation links carry the encoded log value, and up to 26
 * products from GetProductAll are listed. Each product gets a link to ProductDetail.aspx and a buy
 * link that posts its pid to Cart.aspx, which takes Cart's add path because no "menu" is posted.
 */
using System;
using System.Data;
using EvreTix.BLL;
using System.Data.SqlClient;
using EvreTix.Common;
using EvreTix.Components;
using System.Web;
using System.Web.SessionState;

public partial class Wap_Shop_Default : System.Web.UI.Page, IRequiresSessionState
{
    private B_Products bproduct = new B_Products();

    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
        Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
        Response.Write("<wml>");
        Response.Write("<card id=\"main\" title=\"网上商城\">");
        Response.Write("<p align=\"left\">");
        // No login check is made here; the value, or "-1" when it is missing, is simply forwarded
        // to the linked pages.
        string log = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        log = HttpUtility.HtmlEncode(log);
        Response.Write("<anchor>" + SiteConfig.SiteInfo.SiteName + "<go href=\"/Wap/WapDefault.aspx\" method=\"post\">");
        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
        Response.Write("</go></anchor> | ");
        Response.Write("<anchor>我的首页<go href=\"/Wap/WapUser.aspx\" method=\"post\">");
        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
        Response.Write("</go></anchor>");
        Response.Write(" | <anchor>论坛<go href=\"/Wap/WapForum/Default.aspx\" method=\"post\">");
        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
        Response.Write("</go></anchor> | ");
        Response.Write("<anchor>购物车<go href=\"Cart.aspx\" method=\"post\">");
        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
        Response.Write("</go></anchor> | ");
        Response.Write("<anchor>退出<go href=\"/Wap/OutLogin.aspx\" method=\"post\">");
        Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
        Response.Write("</go>");
        Response.Write("</anchor>");
        DataTable dt = bproduct.GetProductAll();
        // k counts the rows written. The test k <= 25 admits k = 0 through 25, which is 26
        // products; later rows are still looped over but not written.
        int k = 0;
        // With a null or empty table, only the navigation links are rendered.
        if (dt != null && dt.Rows.Count > 0)
        {
            foreach (DataRow dr in dt.Rows)
            {
                if (k <= 25)
                {
                    // Product fields are written into the markup as stored.
                    Response.Write("<br/>商品名称:<anchor>" + dr["Proname"] + "<go href='ProductDetail.aspx' method='post'>");
                    Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                    Response.Write("<postfield name=\"pid\" value=\"" + dr["ID"] + "\"/>");
                    Response.Write("</go></anchor>");
                    // The buy link posts pid and log, so Cart.aspx adds one unit of this product.
                    Response.Write(" | <anchor>购买<go href='Cart.aspx' method='post'>");
                    Response.Write("<postfield name=\"pid\" value=\"" + dr["ID"] + "\"/>");
                    Response.Write("<postfield name=\"log\" value=\"" + log + "\"/></go></anchor>");
                    Response.Write(" <br/> 零售价:" + dr["LinPrice"]);
                    Response.Write("<br/>商品简介:" + dr["Proinfo"] + "<br/>");
                    Response.Write("---------------------------------");
                    k++;
                }
            }
        }
        Response.Write("</p>");
        Response.Write("</card>");
        Response.Write("</wml>");
    }
}
