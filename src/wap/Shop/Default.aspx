<%@ Page Language="C#" Inherits="Wap_Shop_Default" ContentType="text/vnd.wap.wml" %>
