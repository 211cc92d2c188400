// Stand-in of the Welririx framework: the members that this project calls, and a database held in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;

namespace Welririx.Core
{
	public enum ResultSeverity { Success, Information, Error }

	public class Result
	{
		private const long m_NoDataFound = 100;

		public static readonly Result Success = new Result(null, 0, ResultSeverity.Success, null);
		public static readonly Result NoDataFound = new Result(null, m_NoDataFound, ResultSeverity.Information, null);

		public readonly long Code;
		public readonly ResultSeverity Severity;
		public readonly string Message;

		public Result(object source, long code, ResultSeverity severity, string message)
		{
			Code = code;
			Severity = severity;
			Message = message;
		}

		public bool IsSuccess => Severity != ResultSeverity.Error;
		public bool IsNoDataFound => IsSuccess && Code == m_NoDataFound;

		// The worse of the two keeps its code; both messages stay.
		public static Result operator +(Result first, Result second)
		{
			Result worse = second.Severity > first.Severity ? second : first;
			return new Result(null, worse.Code, worse.Severity, string.Join(" ", first.Message, second.Message).Trim());
		}
	}

	// ***** The local strings, a line Id=Text each ***** //
	public class LocalStrings
	{
		private readonly Dictionary<string, string> m_Strings;

		public LocalStrings(string path)
		{
			m_Strings = File.ReadLines(path).Select(line => line.Split(new[] { '=' }, 2)).Where(pair => pair.Length == 2).ToDictionary(pair => pair[0], pair => pair[1]);
		}

		public string LoadLocalString(string id) => m_Strings.TryGetValue(id, out string text) ? text : null;

		public Result LoadLocalString(ref string text, object owner, string id)
		{
			text = LoadLocalString(id);
			return Result.Success;
		}
	}

	public static class ServerApplication
	{
		public static LocalStrings Strings = new LocalStrings(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Strings.txt"));
		public static Database Database = new Database();
	}
}

namespace Welririx.Core.Business
{
	public class ComponentList
	{
		private readonly Dictionary<string, object> m_Components = new Dictionary<string, object>();

		// Creates the class whose full name is the moniker; an unknown moniker adds nothing.
		public void Add(string moniker, string id)
		{
			Type type = Type.GetType(moniker);
			if( type != null )
			{
				m_Components[id] = Activator.CreateInstance(type);
			}
		}

		public object GetByID(string id) => m_Components.TryGetValue(id, out object component) ? component : null;
	}

	// ***** Stand-in of the database: rows by table and key ***** //
	public class Database
	{
		private readonly Dictionary<(string, object), object[]> m_Rows = new Dictionary<(string, object), object[]>();

		// No row: the success that IsNoDataFound, and row null.
		public Result Select(string table, object key, out object[] row)
		{
			lock( m_Rows )
			{
				return m_Rows.TryGetValue((table, key), out row) ? Result.Success : Result.NoDataFound;
			}
		}

		// Stores the row where the stored one is still the row as read (null: no row, an insert);
		// else a conflict, 2018 for an insert and 6011 for an update.
		public Result Store(string table, object key, object[] read, object[] row)
		{
			lock( m_Rows )
			{
				object[] stored;
				m_Rows.TryGetValue((table, key), out stored);
				if( !(stored ?? new object[0]).SequenceEqual(read ?? new object[0]) )
				{
					return new Result(this, read == null ? 2018 : 6011, ResultSeverity.Error, "Someone else has stored this row.");
				}
				m_Rows[(table, key)] = row;
				return Result.Success;
			}
		}
	}
}

namespace Welririx.UI.Web
{
	public enum PageValidationMode { ValidateOnPage }

	// ***** What an applet asks its view page to show ***** //
	public class AppletView
	{
		public string Url;
		public string TabTitle;
		public readonly List<CmdSetInternalButtonDisabled> Commands = new List<CmdSetInternalButtonDisabled>();
		public readonly List<string> MessageBoxes = new List<string>();

		public Result AddCommand(CmdSetInternalButtonDisabled command)
		{
			Commands.Add(command);
			return Result.Success;
		}
	}

	public abstract class VisualApplet
	{
		private readonly Dictionary<string, object> m_State = new Dictionary<string, object>();

		public readonly ComponentList CompList = new ComponentList();
		public readonly AppletView Page = new AppletView();
		public PageValidationMode PageValidationMode;
		public bool IsClean;

		protected abstract string PageUrl { get; }
		protected string PagePath => "~";

		public abstract Result InitView();
		public abstract Result DefaultSaveRule();

		protected virtual Result SetDefaultValues() => Result.Success;
		protected virtual Result InitialLoad() => Result.Success;
		protected virtual void CleanUpStateSettings() => m_State.Clear();

		public Result Open()
		{
			Result result = Result.Success;
			result += SetDefaultValues();
			if( result.IsSuccess )
			{
				result += InitialLoad();
			}
			result += InitView();
			return result;
		}

		public void Close() => CleanUpStateSettings();

		protected Result SetViewPage(string url)
		{
			Page.Url = url;
			return Result.Success;
		}

		protected Result SetViewTabTitle(string title)
		{
			Page.TabTitle = title;
			return Result.Success;
		}

		public Result OpenMessageBox(string message)
		{
			Page.MessageBoxes.Add(message);
			return Result.Success;
		}

		protected void SaveStateValue(string key, object value) => m_State[key] = value;
		public object GetStateValue(string key) => m_State.TryGetValue(key, out object value) ? value : null;
		protected void ClearStateValue(string key) => m_State.Remove(key);
	}
}

namespace Welririx.UI.Web.Controls
{
	public class Button : System.Web.UI.WebControls.Button { }
	public class GroupArea : Panel { }
	public class NavigationBar : Panel { }

	public class CmdSetInternalButtonDisabled
	{
		public readonly string BarID;
		public readonly string ButtonID;
		public readonly bool Disabled;

		public CmdSetInternalButtonDisabled(string barID, string buttonID, bool disabled)
		{
			BarID = barID;
			ButtonID = buttonID;
			Disabled = disabled;
		}
	}

	// ***** A TextBox bound to a number property of a component of the page's applet ***** //
	public class EditBox : TextBox
	{
		private object m_Component;
		private PropertyInfo m_Property;

		public string ComponentID { get; set; }
		public string Property { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			VisualApplet applet = ((Page)Page).Applet;
			m_Component = applet.CompList.GetByID(ComponentID);
			m_Property = m_Component.GetType().GetProperty(Property);
			int value;
			if( !Page.IsPostBack )
			{
				return;
			}
			if( int.TryParse(Text, out value) )
			{
				m_Property.SetValue(m_Component, value);
			}
			else
			{
				applet.OpenMessageBox("\"" + Text + "\" is not a number.");
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			Text = Convert.ToString(m_Property.GetValue(m_Component));
			base.OnPreRender(e);
		}
	}

	// ***** The shell's part for a view page ***** //
	public class Page : System.Web.UI.Page
	{
		public const string AppletKey = "Applet";

		protected internal VisualApplet Applet { get; private set; }

		private System.Web.UI.Control BarButton(string barID, string buttonID) => FindControl(barID).FindControl(buttonID);

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			Applet = Session[AppletKey] as VisualApplet;
			if( Applet == null )
			{
				Response.Redirect("~/");
			}
			((IButtonControl)BarButton("NavBar", "btnSave")).Click += delegate
			{
				Result result = Applet.DefaultSaveRule();
				if( !result.IsSuccess )
				{
					Applet.OpenMessageBox(result.Message);
				}
			};
			((IButtonControl)BarButton("NavBar", "btnCancel")).Click += delegate
			{
				Applet.Close();
				Session.Remove(AppletKey);
				Response.Redirect("~/");
			};
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			Title = Applet.Page.TabTitle;
			foreach( CmdSetInternalButtonDisabled command in Applet.Page.Commands )
			{
				((WebControl)BarButton(command.BarID, command.ButtonID)).Enabled = !command.Disabled;
			}
			string alerts = string.Concat(Applet.Page.MessageBoxes.Select(message => "alert(" + HttpUtility.JavaScriptStringEncode(message, true) + ");"));
			ClientScript.RegisterStartupScript(GetType(), "MessageBoxes", alerts, true);
			Applet.Page.MessageBoxes.Clear();
		}
	}
}
