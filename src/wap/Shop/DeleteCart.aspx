<%@ Page Language="C#" Inherits="Wap_Shop_DeleteCart" ContentType="text/vnd.wap.wml" %>
