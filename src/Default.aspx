<%@ Page Language="C#" %>
<%-- Stand-in for the shell: opens the applet for the session and shows its view page. --%>
<script runat="server">
	protected void Page_Load(object sender, EventArgs e)
	{
		Welririx.Billing.AgingBlocksSetupApplet applet = new Welririx.Billing.AgingBlocksSetupApplet();
		Session[Welririx.UI.Web.Controls.Page.AppletKey] = applet;
		applet.Open();
		Response.Redirect(applet.Page.Url);
	}
</script>
