<%@ Page Language="C#" Inherits="Welririx.Billing.AgingBlocksSetupPage" %>
<%@ Register TagPrefix="w" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Billing" %>
<!DOCTYPE html>
<html>
<head runat="server"></head>
<body>
<form runat="server">
	<w:NavigationBar ID="NavBar" runat="server">
		<w:Button ID="btnSave" runat="server" Text="Save" />
		<w:Button ID="btnSpacer" runat="server" Enabled="false" />
		<w:Button ID="btnCancel" runat="server" Text="Cancel" />
	</w:NavigationBar>
	<w:GroupArea ID="gaAgingBlocks" runat="server" GroupingText="Aging blocks (days)">
		<w:EditBox ID="ebAgingBlock1" runat="server" AutoPostBack="true" ComponentID="AgingBlocksSetup" Property="AgingBlock1" />
		<w:EditBox ID="ebAgingBlock2" runat="server" AutoPostBack="true" ComponentID="AgingBlocksSetup" Property="AgingBlock2" />
		<w:EditBox ID="ebAgingBlock3" runat="server" AutoPostBack="true" ComponentID="AgingBlocksSetup" Property="AgingBlock3" />
		<w:EditBox ID="ebAgingBlock4" runat="server" AutoPostBack="true" ComponentID="AgingBlocksSetup" Property="AgingBlock4" />
	</w:GroupArea>
</form>
</body>
</html>
