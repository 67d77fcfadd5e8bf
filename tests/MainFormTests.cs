/*
 * Drives _MainForm through reflection, reading its private controls and fields and invoking its
 * private handlers as the UI would. xUnit builds a new instance per test, so each test gets a
 * freshly shown form and its own temp folder, both removed in Dispose. Templates are made by
 * writing a manifest and one page into a build folder and packing them with the external gcab
 * tool. Load runs the form's loading on a worker thread while the test thread pumps messages, and
 * a timer closes any dialog so it cannot block the run. Parallel runs are off because the tests
 * share Application.OpenForms and the process-wide cross-thread check.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using LanraNor.Utilities;
using SPSTemplateLanguageConverter;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MainFormTests : IDisposable
{
	/// <summary>
	/// {0} fills the default.aspx Src and {1} the outer Element Id; the tests expect Id 1002 to
	/// list the Home and Help captions and Id 1003 to list none.
	/// </summary>
	const string Manifest = "<Web><Details><Language>1033</Language><TemplateCulture>en-US</TemplateCulture></Details>"
		+ "<Files><File Name=\"default.aspx\" Src=\"{0}\" /></Files>"
		+ "<Elements><Element Id=\"{1}\"><Element Name=\"Home\" /><Element Name=\"Help\" /></Element></Elements></Web>";
	/// <summary>
	/// Starts with html dir ltr, body dir rtl and lang 1033, so the Create test can see which of
	/// these the conversion rewrites.
	/// </summary>
	const string Page = "<html dir=\"ltr\"><body dir=\"rtl\" lang=\"1033\"></body></html>";

	readonly _MainForm _Form = new _MainForm();
	readonly string _Folder = Path.Combine(Path.GetTempPath(), "tlc-" + Guid.NewGuid().ToString("N"));

	public MainFormTests()
	{
		Directory.CreateDirectory(_Folder);
		// Showing the form puts it in Application.OpenForms, which TextOfDialogShownBy skips when
		// looking for dialogs.
		_Form.Show();
	}

	public void Dispose()
	{
		_Form.Close();
		Directory.Delete(_Folder, true);
	}

	T Field<T>(string name)
	{
		// GetField gives null for a misspelt name, so the test then fails with a
		// NullReferenceException rather than an assertion.
		return (T)typeof(_MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(_Form);
	}

	void Call(string name, params object[] args)
	{
		try
		{
			typeof(_MainForm).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(_Form, args);
		}
		catch(TargetInvocationException ex)
		{
			// Invoke wraps whatever the method throws; rethrowing the inner exception with its
			// stack lets tests assert on the form's own exception and message.
			ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
		}
	}

	void Run(string directory, string program, string arguments)
	{
		ProcessStartInfo startInfo = new ProcessStartInfo(program, arguments);
		startInfo.WorkingDirectory = directory;
		// With UseShellExecute off, WorkingDirectory becomes the child's current folder, so gcab
		// resolves the bare file names inside the build folder.
		startInfo.UseShellExecute = false;
		Process process = Process.Start(startInfo);
		process.WaitForExit();
		Assert.Equal(0, process.ExitCode);
	}

	string MakeTemplate(string manifest, string page = "00000001.000")
	{
		string build = Path.Combine(_Folder, "build");
		Directory.CreateDirectory(build);
		File.WriteAllText(Path.Combine(build, "manifest.xml"), manifest);
		File.WriteAllText(Path.Combine(build, page), Page);
		string template = Path.Combine(_Folder, "site.stp");
		// Files are named relative to the build folder, so the cabinet holds bare names such as
		// manifest.xml.
		Run(build, "gcab", "-c \"" + template + "\" manifest.xml " + page);
		return template;
	}

	void Load(string template)
	{
		Field<TextBox>("_TemplateFileNameTextBox").Text = template;
		// Each load gets a fresh ProgressDialog in the private field before the worker starts.
		typeof(_MainForm).GetField("_ProgressDialog", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_Form, new ProgressDialog());
		// Loading runs on a worker thread, as Browse runs it, and a control that the worker
		// touches fails the run, as under a debugger on Windows.
		System.Threading.Thread loader = new System.Threading.Thread(() => Call("LoadSelectedFile"));
		// This static setting makes any control access from the worker throw
		// InvalidOperationException.
		Control.CheckForIllegalCrossThreadCalls = true;
		// Null means no dialog, such as an error box, opened during the load.
		Assert.Null(TextOfDialogShownBy(() =>
		{
			loader.Start();
			// Pumping here lets the timer tick and any work posted to the UI thread run while the
			// worker is alive.
			while(loader.IsAlive)
				Application.DoEvents();
		}));
	}

	// Closes the first dialog that the action opens, so that a modal window fails a test instead
	// of blocking the run, and gives back the dialog's texts.
	string TextOfDialogShownBy(Action action)
	{
		string shown = null;
		// A Windows Forms timer ticks on the UI thread only while messages are pumped, so the
		// action must pump, as DoEvents or a modal dialog's own loop does.
		Timer timer = new Timer();
		timer.Interval = 100;
		timer.Tick += delegate
		{
			foreach(Form open in Application.OpenForms)
				if(open != _Form)
				{
					// Records the window caption followed by the text of each direct child
					// control.
					shown = open.Text + "\n" + string.Join("\n", open.Controls.Cast<Control>().Select(control => control.Text));
					open.Close();
					return;
				}
		};
		timer.Start();
		action();
		timer.Stop();
		return shown;
	}

	void ChooseLanguage(string displayName)
	{
		ComboBox names = Field<ComboBox>("_CultureListNameComboBox");
		// A display name not in the list gives index -1, which clears the selection.
		names.SelectedIndex = names.Items.IndexOf(displayName);
	}

	[Fact]
	public void StartFillsLanguageListSortedByNameWithShortNamesAligned()
	{
		ComboBox names = Field<ComboBox>("_CultureListNameComboBox");
		ComboBox shortNames = Field<ComboBox>("_CultureShortNamesComboBox");
		// Each line is the short name, a comma, then the display name; the name list must hold
		// "Select" plus one entry per line, sorted, with the short name at the same index in the
		// second box.
		string[] lines = File.ReadAllLines(Path.Combine(Application.StartupPath, "LanguageNames.txt"));

		Assert.Equal("Select", names.Items[0]);
		Assert.Equal(lines.Length + 1, names.Items.Count);
		string[] listed = names.Items.Cast<string>().Skip(1).ToArray();
		Assert.Equal(listed.OrderBy(name => name, StringComparer.CurrentCulture), listed);
		foreach(string line in lines)
		{
			string[] parts = line.Split(',');
			Assert.Equal(parts[0], shortNames.Items[names.Items.IndexOf(parts[1])]);
		}
	}

	[Fact]
	public void ChoosingLanguageFillsItsBoxesAndCreateNeedsTemplate()
	{
		ChooseLanguage("French (France)");
		Assert.Equal("French (France)", Field<TextBox>("_CultureNameTextBox").Text);
		Assert.Equal("fr-FR", Field<TextBox>("_CultureShortNameTextBox").Text);
		// Create stays disabled until both a template path and a real language (not index 0) are
		// set.
		Assert.False(Field<Button>("_Createbutton").Enabled);

		Field<TextBox>("_TemplateFileNameTextBox").Text = "site.stp";
		ChooseLanguage("German (Germany)");
		Assert.Equal(1031, Field<int>("_SelectedLCID"));
		Assert.True(Field<Button>("_Createbutton").Enabled);

		Field<ComboBox>("_CultureListNameComboBox").SelectedIndex = 0;
		Assert.False(Field<Button>("_Createbutton").Enabled);
	}

	[Fact]
	public void ChoosingRtlSetsPageDirection()
	{
		Field<ComboBox>("_PageDirectioncomboBox").SelectedIndex = 1;
		Assert.Equal("rtl", Field<string>("_SelectedDIR"));
	}

	[Fact]
	public void AboutShowsVersionFromConstants()
	{
		// The sender is null; the About dialog's label texts must carry the version and build date
		// from Constants.
		string shown = TextOfDialogShownBy(() => Call("menuItem2_Click", null, EventArgs.Empty));

		Assert.Contains("1.0.04", shown);
		Assert.Contains("April 8, 2007", shown);
	}

	[Fact]
	public void LoadingListsToolbarCaptionsAndATemplateWithoutThemListsNone()
	{
		Load(MakeTemplate(string.Format(Manifest, "00000001.000", "1002")));
		ListView list = Field<ListView>("_MaintoolbarLinksListView");
		Assert.Equal(new[] { "Home|Home", "Help|Help" }, list.Items.Cast<ListViewItem>().Select(item => item.SubItems[0].Text + "|" + item.SubItems[1].Text));
		Assert.True(Field<bool>("_ResizeDialog"));
		// Browse shows the group after a load, which gives the list its window.
		Field<GroupBox>("_SiteLanguagePropertiesgroupBox").Visible = true;

		// A second load into the same form must replace, not add to, the captions.
		Load(MakeTemplate(string.Format(Manifest, "00000001.000", "1003")));
		Assert.Empty(list.Items);
	}

	[Fact]
	public void EnterInEditBoxKeepsCaptionAndMovesToNextRow()
	{
		Load(MakeTemplate(string.Format(Manifest, "00000001.000", "1002")));
		ListView list = Field<ListView>("_MaintoolbarLinksListView");
		TextBox editBox = Field<TextBox>("_EditItemTextBox");
		Field<GroupBox>("_SiteLanguagePropertiesgroupBox").Visible = true;

		list.Items[0].Selected = true;
		editBox.Text = "Accueil";
		// Enter stores the edited caption in row 0, then selects row 1 and shows its caption in
		// the box.
		Call("_EditItemTextBox_KeyUp", null, new KeyEventArgs(Keys.Enter));

		Assert.Equal("Accueil", list.Items[0].SubItems[1].Text);
		Assert.Equal(1, list.SelectedIndices[0]);
		Assert.Equal("Help", editBox.Text);
	}

	[Fact]
	public void CreateWritesTranslatedCopyBesideSource()
	{
		// The earlier load unpacks 00000002.000; the final assertion shows the later output holds
		// none of it.
		Load(MakeTemplate(string.Format(Manifest, "00000002.000", "1002"), "00000002.000"));
		Load(MakeTemplate(string.Format(Manifest, "00000001.000", "1002")));
		ChooseLanguage("French (France)");
		Field<ComboBox>("_PageDirectioncomboBox").SelectedIndex = 1;
		Field<ListView>("_MaintoolbarLinksListView").Items[0].SubItems[1].Text = "Accueil";

		// ProcessManifest rewrites the unpacked files and must run before CreateSTPFile packs them
		// into "site fr-FR.stp" beside the source.
		Call("ProcessManifest");
		Call("CreateSTPFile");

		string unpacked = Path.Combine(_Folder, "unpacked");
		Directory.CreateDirectory(unpacked);
		Run(unpacked, "gcab", "-x \"" + Path.Combine(_Folder, "site fr-FR.stp") + "\"");
		string manifest = File.ReadAllText(Path.Combine(unpacked, "manifest.xml"));
		Assert.Contains("<Element Name=\"Accueil\" />", manifest);
		Assert.Contains("<Language>1036</Language>", manifest);
		Assert.Contains("<TemplateCulture>fr-FR</TemplateCulture>", manifest);
		// The html dir becomes rtl and lang becomes 1036, the French LCID.
		Assert.Equal("<html dir=\"rtl\"><body dir=\"rtl\" lang=\"1036\"></body></html>", File.ReadAllText(Path.Combine(unpacked, "00000001.000")));
		Assert.False(File.Exists(Path.Combine(unpacked, "00000002.000")));
	}

	[Fact]
	public void ManifestWithoutLanguageIsRejected()
	{
		// Removing the Language element must make ProcessManifest throw with "wrong format" in its
		// message.
		Load(MakeTemplate(string.Format(Manifest, "00000001.000", "1002").Replace("<Language>1033</Language>", "")));
		Exception ex = Assert.ThrowsAny<Exception>(() => Call("ProcessManifest"));
		Assert.Contains("wrong format", ex.Message);
	}

	[Fact]
	public void DefaultPageOutsideUnpackedFolderIsLeftAlone()
	{
		string outside = Path.Combine(Path.GetDirectoryName(Application.StartupPath), "x.aspx");
		File.WriteAllText(outside, Page);
		try
		{
			// The Src climbs out with ..\..\, and the page there must keep its text unchanged.
			Load(MakeTemplate(string.Format(Manifest, "..\\..\\x.aspx", "1002")));
			Field<ComboBox>("_PageDirectioncomboBox").SelectedIndex = 1;
			Call("ProcessManifest");
			Assert.Equal(Page, File.ReadAllText(outside));
		}
		finally
		{
			// The page lies outside _Folder, so Dispose would not remove it.
			File.Delete(outside);
		}
	}
}
