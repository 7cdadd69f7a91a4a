<%@ Page Language="C#" Inherits="Wap_Shop_Cart" ContentType="text/vnd.wap.wml" %>
