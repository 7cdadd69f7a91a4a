/*
 * Handles the delete link from the cart listing. It takes the item line id and the username part
 * of the posted log, calls bcartpros.DeleteByID with both, reports success or failure, and links
 * back to Cart.aspx while carrying the log value.
 */
using System;
using EvreTix.BLL;
using System.Data.SqlClient;
using EvreTix.Components;
using EvreTix.Common;
using EvreTix.Model;
using System.Web;
using System.Web.SessionState;

public partial class Wap_Shop_DeleteCart : System.Web.UI.Page, IRequiresSessionState
{
    private B_CartPros bcartpros = new B_CartPros();

    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
        Response.Write("<!DOCTYPE wml PUBLIC \"-//OPENWAVE.COM//DTD WML 1.3//EN\" \"http://www.openwave.com/dtd/wml13.dtd\">");
        Response.Write("<wml>");
        Response.Write("<card id=\"main\" title=\"网上商城\">");
        Response.Write("<p align=\"left\">");
        string log = string.IsNullOrEmpty(Request.Form["log"]) ? "-1" : Request.Form["log"].ToString().Trim();
        string[] strusername = log.ToString().Split('_');
        log = HttpUtility.HtmlEncode(log);

        // This is the same login test as the cart page: the log must split on '_' into exactly two
        // parts.
        if (strusername.Length == 2)
        {
            int id = DataConverter.CLng(Request.Form["id"]);
            // The username is passed along with the line id, and the returned flag alone decides
            // which message is shown.
            bool a = bcartpros.DeleteByID(id, strusername[0]);
            if (a)
            {
                Response.Write("删除成功! ");
            }
            else
            {
                Response.Write("删除失败! ");
            }
            // The return link reposts log without "pid" or "menu", so Cart.aspx only lists the
            // cart.
            Response.Write("<anchor> 返回购物车<go href='Cart.aspx' method='post'>");
            Response.Write("<postfield name=\"log\" value=\"" + log + "\"/>");
            Response.Write("</go></anchor>");
        }
        else
        {
            Response.Write("您还没登录,请先登录! <a href='/Wap/Waplogin.aspx'>   登录</a>");
        }
        Response.Write("</p>");
        Response.Write("</card>");
        Response.Write("</wml>");
    }
}
