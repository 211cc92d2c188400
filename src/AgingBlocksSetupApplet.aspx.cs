using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.Billing
{
	// ***** Defining the Page object for Web Forms ***** //
	public  class AgingBlocksSetupPage : Welririx.UI.Web.Controls.Page
	{
		// ***** UI controls ***** //
		protected Welririx.UI.Web.Controls.Button btnSave;
		protected Welririx.UI.Web.Controls.Button btnSpacer;
		protected Welririx.UI.Web.Controls.Button btnCancel;
		protected Welririx.UI.Web.Controls.EditBox ebAgingBlock1;
		protected Welririx.UI.Web.Controls.EditBox ebAgingBlock2;
		protected Welririx.UI.Web.Controls.GroupArea gaAgingBlocks;
		protected Welririx.UI.Web.Controls.EditBox ebAgingBlock3;
		protected Welririx.UI.Web.Controls.EditBox ebAgingBlock4;
		protected Welririx.UI.Web.Controls.NavigationBar NavBar;

		/// <summary>
		/// The loading of this page.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(System.EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		private void InitializeComponent()
		{
			// ***** Wire up the events for the controls to the methods below ***** //
			this.Load += new System.EventHandler(this.Page_Load);
			this.ebAgingBlock1.TextChanged += new System.EventHandler(this.AgingBlock_TextChanged);
			this.ebAgingBlock2.TextChanged += new System.EventHandler(this.AgingBlock_TextChanged);
			this.ebAgingBlock3.TextChanged += new System.EventHandler(this.AgingBlock_TextChanged);
			this.ebAgingBlock4.TextChanged += new System.EventHandler(this.AgingBlock_TextChanged);
		}

		/// <summary>
		/// A changed aging block turns Save back on.
		/// </summary>
		private void AgingBlock_TextChanged(object sender, System.EventArgs e)
		{
			((AgingBlocksSetupApplet)this.Applet).EnableSaveButton();
		}
	}

	// ***** Defining the Applet object for Web Forms ***** //

	public class AgingBlocksSetupApplet : VisualApplet
	{

		#region Constants, Enums, Structures 

		// Component Moniker (ie Name) and IDs
		private const string m_sProductFamily = "Billing"; // <- always the ProductFamilyName
		private const string m_AgingBlocksSetupMoniker = "Welririx.Billing.AgingBlocksSetup";
		private const string m_AgingBlocksSetup = "AgingBlocksSetup";
		private const string m_Modify = "ToModify";

		private const int m_AgingBlocksKey = 1000; 

		public struct ResultCodesApplet
		{
			public const long NULLComponentInCompList = 0;
			public const long FAILEDOperation = 1;
		}

		#endregion

		/// <summary>
		/// Get the url of the .aspx.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return base.PagePath + "/AgingBlocksSetupPage.aspx";
			}
		}

		public AgingBlocksSetupApplet() : base()
		{
		}

		/// <summary>
		/// Clean up the StateStack.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// The Add/Update flag must be cleared with the rest of the state, or a reopened applet
			// could reuse a stale flag.
			this.ClearStateValue( m_Modify );
			base.CleanUpStateSettings();
		}

		/// <summary>
		/// Sets up the view request to load and initialize this .aspx page in a tab.
		/// </summary>
		/// <returns>Result as Default = Success</returns>
		public override Result InitView()
		{
			// Success Result
			Result result = Result.Success;

			// Set the .aspx page
			result += base.SetViewPage(this.PageUrl);
			return result;
		}

		/// <summary>
		/// Create the components being used for this applet.
		/// </summary>
		/// <returns>Result as Default = Success</returns>
		protected override Result SetDefaultValues()
		{
			// Success Result
			Result result = Result.Success;

			// Set the ValidationMode
			base.PageValidationMode = PageValidationMode.ValidateOnPage;

			// Set the applet setting using property settings
			result += base.SetDefaultValues();

			// Load the component
			if( result.IsSuccess )
			{
				// Set up the components using CompList
				base.CompList.Add( m_AgingBlocksSetupMoniker, m_AgingBlocksSetup );
			}

			return result;
		}

		/// <summary>
		/// Loads the component and set its state.
		/// </summary>
		/// <returns>Result</returns>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			result += base.InitialLoad();

			if( result.IsSuccess )
			{
				result += base.SetViewTabTitle( "Aging Blocks Setup" );
			}

			if( result.IsSuccess )
			{
				IAgingBlocksSetup agingBlocks = base.CompList.GetByID( m_AgingBlocksSetup ) as IAgingBlocksSetup;

				// Save starts disabled whatever the load outcome; only EnableSaveButton or a later
				// call turns it back on.
				this.SaveDisabled(true);

				if( agingBlocks != null )
				{
					// Every load and save works on the single setup row stored under this fixed
					// key.
					agingBlocks.AgingBlocksKey =  m_AgingBlocksKey;
					// Assigning rather than adding drops the earlier results, which were all
					// successes to reach this point.
					result = agingBlocks.LoadByKey();

					if( result.IsSuccess )
					{
						// A missing record on the first view is still a success; the flag stays
						// "false" so the first save goes through Add.
						if (result.IsNoDataFound) // <- EXPECT TO COME IN WITH NO RECORD ON FIRST VIEW
						{
							this.SaveStateValue( m_Modify , "false" );
						}
						else
						{
							this.SaveStateValue( m_Modify , "true" );
						}
					}
					else
					{
						result += new Result( this, 
							ResultCodesApplet.FAILEDOperation, 
							ResultSeverity.Error,
							ServerApplication.Strings.LoadLocalString("AgingBlocksSetupApplet_InitialLoadUnabletoLoadSetupComponentbyKey"));
					}
				}
				else 
				{
					result += new Result( this, 
						ResultCodesApplet.NULLComponentInCompList,
						ResultSeverity.Error,
						ServerApplication.Strings.LoadLocalString("AgingBlocksSetupApplet_InitialLoadNullComponent") );
				}
			}
			else 
			{
				result += new Result( this, 
					ResultCodesApplet.FAILEDOperation, 
					ResultSeverity.Error,
					ServerApplication.Strings.LoadLocalString("AgingBlocksSetupApplet_InitialLoadFailed") );
			}

			return result;
		}

		/// <summary>
		/// The default save operation.
		/// </summary>
		/// <returns>Result</returns>
		public override Result DefaultSaveRule()
		{
			Result result = Result.Success;
			IAgingBlocksSetup agingBlocks = base.CompList.GetByID( m_AgingBlocksSetup ) as IAgingBlocksSetup;

			if( agingBlocks != null )
			{
				result = agingBlocks.ValidateAgingBlockOrder();
				
				if(result.IsSuccess)
				{
					// The "true"/"false" flag is compared after trimming and lower-casing, so any
					// value other than "true" falls through to Add.
					string modify = this.GetStateValue( m_Modify ).ToString().Trim().ToLower();

					// Change to an Add or an Update based off m_Modify
					if( modify.Equals( "true" ) ) 
					{
						result += agingBlocks.Update();
					}
					else 
					{
						result += agingBlocks.Add();
					}

					if( result.IsSuccess )
					{
						this.IsClean = true;
						// After a successful Add the record exists, so the flag flips to "true"
						// and the next save becomes an Update instead of a second Add.
						this.SaveStateValue( m_Modify ,"true" );
						result += this.SaveDisabled( true );
					}
					else if( result.Code == 6011 ||
						result.Code == 2018)
					{
						// On these codes the save is treated as a concurrent-edit conflict: the
						// user sees the RecordChanged message and the component reloads the stored
						// record, so the next save goes through Update.
						this.SaveStateValue( m_Modify , "true" );
						// Assigning rather than adding replaces the failed save result, so the
						// conflict is reported only through the message box.
						result = this.DisplayMessage( "RecordChanged" );
						result += agingBlocks.LoadByKey();
					}
					else // NOT A SUCCCESS
					{
						result += new Result( this, 
							ResultCodesApplet.FAILEDOperation, 
							ResultSeverity.Error,
							ServerApplication.Strings.LoadLocalString("AgingBlocksSetupApplet_DefaultSaveRuleUnabletoCreateUpdateConfig") );
					}
				}
				else
				{	
					// Only this validation code means the blocks are out of order and gets a
					// message box; any other validation failure is added as an error.
					if(result.Code ==6940999)
					{
						// Assigning here drops the validation failure, so the caller sees only the
						// outcome of showing the message.
						result = this.DisplayMessage( "AgeBlockOrderErr" );
					}
					else
					{
						result += new Result( this, 
							ResultCodesApplet.FAILEDOperation, 
							ResultSeverity.Error,
							ServerApplication.Strings.LoadLocalString("AgingBlocksSetupApplet_DefaultSaveRuleValSetupOrderFail") );
					}
				}
			}
			else // AgingBlocksSetup was null
			{	
				
					result += new Result( this, 
						ResultCodesApplet.NULLComponentInCompList,
						ResultSeverity.Error,
						ServerApplication.Strings.LoadLocalString("AgingBlocksSetupApplet_DefaultSaveRuleNullComponent") );
			}

			return result;
		}

		/// <summary>
		/// Public entry point for turning Save back on once something on the page changes.
		/// </summary>
		public Result EnableSaveButton()
		{
			Result result = Result.Success;
			result += SaveDisabled(false);
			return result;
		}

		private Result SaveDisabled(bool isSaveDisabled)
		{
			Result result = Result.Success;
			// The button is addressed by control IDs inside the navigation bar, so renaming NavBar
			// or btnSave breaks this command.
			result += Page.AddCommand( new Welririx.UI.Web.Controls.CmdSetInternalButtonDisabled("NavBar", "btnSave", isSaveDisabled));
			return result;
		}
		
		private Result DisplayMessage(string p_MsgId)
		{
			Result result = Result.Success;
			string sMsg=null;
			if(ServerApplication.Strings != null)
			{
				result +=  ServerApplication.Strings.LoadLocalString(ref sMsg, this, p_MsgId);
			}
			// If no localized text is found, or Strings is null, no box opens and the result still
			// reports success.
			if(result.IsSuccess && sMsg != null && sMsg.Length >0)
			{
				result += OpenMessageBox(sMsg);
			}
			return result;
		}

	}
}
