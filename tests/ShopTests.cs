/*
 * Drives the shop end to end. Each fact seeds users and products straight into the database
 * through Sql, posts forms to the pages through one cookie-keeping HttpClient, and checks the
 * returned WML text and the rows the pages wrote. Seeded names carry a fresh GUID so each fact's
 * rows can be picked out, and the log field the cart pages read is the user name plus "_1".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Xml;
using System.Xml.Linq;
using Npgsql;
using Xunit;

// The shop's jobs, posted to its pages as a WML browser would; start.sh must be running the shop.
public class ShopTests
{
    /// <summary>
    /// Page names are appended to this base URL, so callers pass just the file name.
    /// </summary>
    private const string Shop = "http://127.0.0.1:8080/wap/Shop/";
    private const string Connection = "Host=127.0.0.1;Database=evretix;Username=evretix;Password=evretix";
    /// <summary>
    /// Keeps cookies across every post a fact makes; xUnit builds a new instance, and so a new
    /// client, for each fact.
    /// </summary>
    private readonly HttpClient browser = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

    private string Post(string page, params string[] fields)
    {
        var form = new List<KeyValuePair<string, string>>();
        // Fields alternate name and value, so they must come in pairs; Post("Cart.aspx", "log",
        // log) sends one field.
        for (int i = 0; i < fields.Length; i += 2)
        {
            form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
        }
        string card = browser.PostAsync(Shop + page, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
        // Every page must be well-formed WML, whatever the log holds.
        XDocument.Load(XmlReader.Create(new StringReader(card), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }));
        return card;
    }

    private static object Sql(string sql, params object[] values)
    {
        using (var conn = new NpgsqlConnection(Connection))
        {
            conn.Open();
            var cmd = new NpgsqlCommand(sql, conn);
            for (int i = 0; i < values.Length; i++)
            {
                cmd.Parameters.AddWithValue("p" + i, values[i]);
            }
            // ExecuteScalar returns the first column of the first row, so COUNT(*) comes back as a
            // long, hence 0L in the facts.
            return cmd.ExecuteScalar();
        }
    }

    // Adds a user with those points and returns its log field; the name holds a quote and an ampersand.
    private static string AddUser(double points)
    {
        string name = "u\"&" + Guid.NewGuid().ToString("N");
        Sql("INSERT INTO Users (UserName, UserPoint) VALUES (@p0, @p1)", name, points);
        // The GUID N format has no underscore, so Points can split the log at the first underscore
        // to recover the name.
        return name + "_1";
    }

    private static string AddProduct(string name, double price)
    {
        // RETURNING ID gives the new key, handed back as a string ready for the pid field.
        return Sql("INSERT INTO Products (Proname, LinPrice, Proinfo, ProUnit, Stock) VALUES (@p0, @p1, @p2, 'box', 10) RETURNING ID",
            name + Guid.NewGuid().ToString("N"), price, "intro of " + name).ToString();
    }

    private static string Name(string pid)
    {
        return (string)Sql("SELECT Proname FROM Products WHERE ID=@p0", int.Parse(pid));
    }

    private static double Points(string log)
    {
        // The cast unboxes, so UserPoint must come back as a double.
        return (double)Sql("SELECT UserPoint FROM Users WHERE UserName=@p0", log.Split('_')[0]);
    }

    // Adds a Tea at 12.5 and a Pen at 30, and puts one of each into the user's cart.
    private void AddTeaAndPenToCart(string log, out string tea, out string pen)
    {
        tea = AddProduct("Tea", 12.5);
        pen = AddProduct("Pen", 30);
        Post("Cart.aspx", "log", log, "pid", tea);
        Post("Cart.aspx", "log", log, "pid", pen);
    }

    [Fact]
    public void ProductListShowsAddedProduct()
    {
        string pid = AddProduct("Tea", 12.5);
        string page = Post("Default.aspx", "log", AddUser(0));
        Assert.Contains(">" + Name(pid) + "<go href='ProductDetail.aspx'", page);
        Assert.Contains("零售价:12.5", page);
        Assert.Contains("商品简介:intro of Tea", page);
    }

    [Fact]
    public void ProductDetailShowsProductByPidAndNothingForUnknownPid()
    {
        string pid = AddProduct("Pen", 30);
        string page = Post("ProductDetail.aspx", "log", AddUser(0), "pid", pid);
        Assert.Contains(Name(pid), page);
        Assert.Contains("零售价:30", page);
        Assert.Contains("商品简介:intro of Pen", page);
        // An unknown pid leaves GetproductByid's empty product, so no product name label appears.
        Assert.DoesNotContain("商品名称", Post("ProductDetail.aspx", "log", "-1", "pid", "999999999"));
    }

    [Fact]
    public void AddToCartKeepsBothProductsAndTheirTotal()
    {
        string log = AddUser(100);
        string tea, pen;
        AddTeaAndPenToCart(log, out tea, out pen);
        string cart = Post("Cart.aspx", "log", log);
        Assert.Contains("<td>" + Name(tea) + "</td><td>1</td><td>12.5</td>", cart);
        Assert.Contains("<td>" + Name(pen) + "</td><td>1</td><td>30</td>", cart);
        // 12.5 + 30 = 42.5, the same total the buy form posts back as money.
        Assert.Contains("总价:42.5", cart);
        Assert.Contains("<postfield name=\"money\" value=\"42.5\"/>", cart);
        string user = log.Split('_')[0];
        Assert.Equal(42.5, Sql("SELECT AllMoney FROM Cart WHERE Username=@p0", user));
        Assert.Equal(2, Sql("SELECT Pronum FROM Cart WHERE Username=@p0", user));
    }

    [Fact]
    public void TooFewPointsAddNothingAndHideTheSubmitLink()
    {
        string log = AddUser(10);
        Assert.Contains("对不起,您的金币不足", Post("Cart.aspx", "log", log, "pid", AddProduct("Pen", 30)));
        // The 30 Pen exceeds the 10 points, so no CartPros row is written.
        Assert.Equal(0L, Sql("SELECT COUNT(*) FROM CartPros WHERE Username=@p0", log.Split('_')[0]));

        string tea = AddProduct("Tea", 6);
        Post("Cart.aspx", "log", log, "pid", tea);
        string cart = Post("Cart.aspx", "log", log, "pid", tea);
        // Two Teas at 6 total 12.00, above the 10 points, so the cart warns and offers no buy
        // menu.
        Assert.Contains("总价:12.00", cart);
        Assert.Contains("对不起,您的金币只剩10 无法购买", cart);
        Assert.DoesNotContain("menu", cart);
    }

    [Fact]
    public void PayTakesTheCartTotalOffThePointsAndEmptiesTheCartUnlessTheyAreShort()
    {
        string log = AddUser(100);
        string tea, pen;
        AddTeaAndPenToCart(log, out tea, out pen);
        Post("Cart.aspx", "log", log, "pid", tea);
        // Submitted from the card shown before the second Tea, which still posts 42.5.
        Post("Cart.aspx", "log", log, "menu", "buy", "money", "42.5");
        // The cart holds Tea, Pen and Tea, 12.5 + 30 + 12.5 = 55, so 100 − 55 = 45: the current
        // cart total is charged, not the posted 42.5.
        Assert.Equal(45, Points(log));
        Assert.DoesNotContain("总价", Post("Cart.aspx", "log", log));

        Post("Cart.aspx", "log", log, "pid", pen);
        Post("Cart.aspx", "log", log, "pid", pen);
        // Two Pens total 60 against 45 points, so the buy is refused and the points stay at 45.
        Assert.Contains("金币不足", Post("Cart.aspx", "log", log, "menu", "buy", "money", "30"));
        Assert.Equal(45, Points(log));
    }

    [Fact]
    public void DeleteCartRemovesTheItemOnce()
    {
        string log = AddUser(100);
        string tea, pen;
        AddTeaAndPenToCart(log, out tea, out pen);
        string id = Sql("SELECT ID FROM CartPros WHERE ProID=@p0", int.Parse(tea)).ToString();
        // Deletion also matches the owner's name, so another user's log removes nothing.
        Assert.Contains("删除失败", Post("DeleteCart.aspx", "log", AddUser(0), "id", id));
        Assert.Contains("删除成功", Post("DeleteCart.aspx", "log", log, "id", id));
        string cart = Post("Cart.aspx", "log", log);
        Assert.DoesNotContain(Name(tea), cart);
        Assert.Contains(Name(pen), cart);
        // The row is already gone, so no row is affected the second time.
        Assert.Contains("删除失败", Post("DeleteCart.aspx", "log", log, "id", id));
    }

    [Fact]
    public void CartPagesAskForLoginWithoutLog()
    {
        // Without a log field both cart pages answer with the login prompt.
        Assert.Contains("您还没登录,请先登录", Post("Cart.aspx", "pid", AddProduct("Tea", 1)));
        Assert.Contains("您还没登录,请先登录", Post("DeleteCart.aspx", "id", "1"));
    }
}
