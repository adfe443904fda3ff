<%@ Page Language="C#" MasterPageFile="~/Administration/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.Administration.Statistics" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<dxtl:ASPxTreeList ID="ASPxTreeList1" runat="server" />
<dx:ASPxCallback ID="ASPxCallback1" runat="server" OnCallback="ASPxCallback1_Callback" />
<dx:ASPxCallback ID="ASPxCallback2" runat="server" OnCallback="ASPxCallback2_Callback" />
<dx:ASPxCallback ID="ASPxCallback3" runat="server" OnCallback="ASPxCallback3_Callback" />
<dx:ASPxLabel ID="DataBaseDimension" runat="server" />
<dx:ASPxLabel ID="FoldersDimension" runat="server" />
<dx:ASPxLabel ID="OfferAverageVersion" runat="server" />
<dx:ASPxLabel ID="OfferMaxVersion" runat="server" />
<dx:ASPxLabel ID="OfferNumber" runat="server" />
<dx:ASPxLabel ID="UtentiCollegatiIstantanei" runat="server" />
<dx:ASPxLabel ID="UtentiCollegatiGiornalieri" runat="server" />
<dx:ASPxLabel ID="AccessiOdierni" runat="server" />
<asp:ObjectDataSource ID="WorkgroupsdataSource" runat="server" />
</asp:Content>
