<%@ Page Language="C#" MasterPageFile="~/DIM/MasterPage.Master" AutoEventWireup="true" Inherits="velsaVex.DIM.LibraryRequest" %>
<%@ Register TagPrefix="dx" Namespace="DevExpress.Web" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxtl" Namespace="DevExpress.Web.ASPxTreeList" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxhe" Namespace="DevExpress.Web.ASPxHtmlEditor" Assembly="DevExpress.Web" %>
<%@ Register TagPrefix="dxrv" Namespace="DevExpress.XtraReports.Web" Assembly="DevExpress.Web" %>
<asp:Content ID="MainContentContent" ContentPlaceHolderID="MainContent" runat="server">
<dx:ASPxCheckBox ID="chkToRequest" runat="server" />
<dx:ASPxCheckBox ID="chkPending" runat="server" />
<dx:ASPxCheckBox ID="chkRefused" runat="server" />
<dx:ASPxCheckBox ID="chkAccepted" runat="server" />
<asp:TextBox ID="txtSearch" runat="server" />
<asp:Button ID="btnSearch" runat="server" OnClick="BtnSearch_Click" Text="btnSearch" />
<asp:Button ID="btnRequest" runat="server" OnClick="BtnRequest_Click" Text="btnRequest" />
<asp:Repeater ID="rptBrands" runat="server" OnItemDataBound="rptBrands_ItemDataBound">
<HeaderTemplate><table></HeaderTemplate>
<ItemTemplate><tr id="rowContainer" runat="server"><td><asp:Panel ID="pnlLogo" runat="server"><asp:Image ID="imgLogo" runat="server" /></asp:Panel></td><td><asp:Literal ID="ltDescrizione" runat="server" /></td><td><asp:PlaceHolder ID="phFileTypes" runat="server" /></td><td><asp:PlaceHolder ID="phLanguages" runat="server" /></td><td><asp:Label ID="lblStato" runat="server" /></td><td><asp:Label ID="lblDataRichiesta" runat="server" /></td></tr></ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<asp:Literal ID="litPageInfo" runat="server" />
<asp:PlaceHolder ID="phPager" runat="server" />
<asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" />
<asp:HiddenField ID="hdnPageIndex" runat="server" />
<asp:HiddenField ID="hdnSelection" runat="server" />
<asp:Button ID="btnGoPage" runat="server" OnClick="BtnGoPage_Click" Text="btnGoPage" />
<asp:HyperLink ID="lnkLogin" runat="server" />
</asp:Content>
