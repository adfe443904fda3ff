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
<asp:Button ID="btnSearch" runat="server" Text="btnSearch" />
<asp:Button ID="btnRequest" runat="server" Text="btnRequest" />
<asp:Repeater ID="rptBrands" runat="server" OnItemDataBound="rptBrands_ItemDataBound" />
<asp:Literal ID="litPageInfo" runat="server" />
<asp:PlaceHolder ID="phPager" runat="server" />
<asp:DropDownList ID="ddlPageSize" runat="server" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged" />
<asp:HiddenField ID="hdnPageIndex" runat="server" />
<asp:HiddenField ID="hdnSelection" runat="server" />
<asp:Button ID="btnGoPage" runat="server" Text="btnGoPage" />
<asp:HyperLink ID="lnkLogin" runat="server" />
<asp:Button ID="BtnSearch" runat="server" Text="BtnSearch" OnClick="BtnSearch_Click" />
<asp:Button ID="BtnRequest" runat="server" Text="BtnRequest" OnClick="BtnRequest_Click" />
<asp:Button ID="BtnGoPage" runat="server" Text="BtnGoPage" OnClick="BtnGoPage_Click" />
</asp:Content>
