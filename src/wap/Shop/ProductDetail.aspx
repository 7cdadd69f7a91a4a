<%@ Page Language="C#" Inherits="Wap_Shop_ProductDetail" ContentType="text/vnd.wap.wml" %>
