<%@ Page Language="C#" MasterPageFile="~/DIM/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.DIM.BrandPage" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<dx:ASPxTextBox ID="searchTxt" runat="server" />
<asp:Button ID="searchBtn2" runat="server" Text="searchBtn2" />
<dxtl:ASPxTreeList ID="treeList" runat="server" OnHtmlRowPrepared="treeList_HtmlRowPrepared" />
<asp:ObjectDataSource ID="BrandDataSource" runat="server" />
<asp:Button ID="RequestBrand" runat="server" Text="RequestBrand" OnClick="RequestBrand_Click" />
<asp:Button ID="searchBtn" runat="server" Text="searchBtn" OnClick="searchBtn_Click" />
</asp:Content>
