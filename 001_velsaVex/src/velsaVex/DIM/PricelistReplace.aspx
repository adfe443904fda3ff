<%@ Page Language="C#" MasterPageFile="~/DIM/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.DIM.PricelistReplace" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<dx:ASPxComboBox ID="ComboBoxOldPricelist" runat="server" />
<dx:ASPxComboBox ID="ComboBoxNewPricelist" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxClearReference" runat="server" />
<dx:ASPxCheckBox ID="CheckBoxSendMail" runat="server" />
<asp:Button ID="ButtonSave" runat="server" OnClick="ButtonSave_Click" Text="ButtonSave" />
<asp:ObjectDataSource ID="PriceListDataSource" runat="server" />
<asp:Button ID="RequestBrand" runat="server" Text="RequestBrand" OnClick="RequestBrand_Click" />
</asp:Content>
