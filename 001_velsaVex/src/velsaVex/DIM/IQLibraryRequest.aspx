<%@ Page Language="C#" MasterPageFile="~/DIM/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.DIM.IQLibraryRequest" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<dx:ASPxCheckBox ID="chkToRequest" runat="server" />
<dx:ASPxCheckBox ID="chkPending" runat="server" />
<dx:ASPxCheckBox ID="chkRefused" runat="server" />
<dx:ASPxCheckBox ID="chkAccepted" runat="server" />
<dx:ASPxButtonEdit ID="ButtonSearch" runat="server" />
<dxtl:ASPxTreeList ID="brandGrid" runat="server" />
<asp:ObjectDataSource ID="BrandDataSource" runat="server" />
<asp:Button ID="RequestBrand" runat="server" Text="RequestBrand" OnClick="RequestBrand_Click" />
</asp:Content>
