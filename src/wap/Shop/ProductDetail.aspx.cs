/*
 * Renders one product's WML detail card for the posted pid, below the same navigation links as the
 * list page. It shows the name, LinPrice and Proinfo, a buy link that posts pid and log to
 * Cart.aspx (with no "menu", so Cart takes its add path), and a link back to the product list.
 */
using System;
using EvreTix.BLL;
using System.Data.SqlClient;
using EvreTix.Common;
using EvreTix.Model;
using EvreTix.Components;
using System.Web;
using System.Web.SessionState;

public partial class Wap_Shop_ProductDetail : System.Web.UI.Page, IRequiresSessionState
{
    private B_Products bpro = new B_Products();

    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
        Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
        Response.Write("<wml>");
        Response.Write("<card id=\"main\" title=\"网上商城\">");
        Response.Write("<p align=\"left\">");
        // No login check is made here; a missing log becomes "-1" and is forwarded as is.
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
        // With no pid, or when GetproductByid finds no product with a positive ID, only the
        // navigation links are rendered.
        if (!string.IsNullOrEmpty(Request.Form["pid"]))
        {
            int pid = DataConverter.CLng(Request.Form["pid"]);
            M_Products mpro = bpro.GetproductByid(pid);
            if (mpro != null && mpro.ID > 0)
            {
                // The name anchor reposts the same pid to this page, so following it reloads the
                // same product.
                Response.Write("<br/>商品名称:<anchor>" + mpro.Proname + "<go href='ProductDetail.aspx' method='post'>");
                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
                Response.Write("<postfield name=\"pid\" value=\"" + mpro.ID + "\"/>");
                Response.Write("</go></anchor>");
                // Price and description are written as stored, with no formatting.
                Response.Write(" <br/> 零售价:" + mpro.LinPrice);
                Response.Write("<br/>商品简介:" + mpro.Proinfo + "<br/>");

                // The buy link omits "menu", so Cart.aspx adds one unit of this product and then
                // lists the cart.
                Response.Write("<br/><anchor>购买 <go href='Cart.aspx' method='post'>");
                Response.Write("<postfield name=\"pid\" value=\"" + mpro.ID + "\"/>");
                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/></go></anchor>");
                // Returning to the list forwards only the log value.
                Response.Write("<anchor> 返回列表<go href='Default.aspx' method='post'>");
                Response.Write("<postfield name=\"log\" value=\"" + log + "\"/></go></anchor>");
            }
        }
        Response.Write("</p>");
        Response.Write("</card>");
        Response.Write("</wml>");
    }
}
