using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	using P2;

	/// <summary>
	/// Builds P2.MainForm as Program does, against a format library folder the test makes. Modal
	/// windows (dialogs, message boxes) are answered from a timer by the handlers the test queues,
	/// or cancelled; the texts of message boxes are kept in Messages.
	/// </summary>
	public sealed class P2Harness : IDisposable
	{
		public readonly string Library = Path.Combine(Path.GetTempPath(), "p2lib_" + Guid.NewGuid().ToString("N"));
		public readonly List<string> Messages = new List<string>();
		public readonly Queue<Action<Form>> Answers = new Queue<Action<Form>>();
		public MainForm Form;
		readonly Timer timer = new Timer { Interval = 50 };

		public P2Harness()
		{
			Directory.CreateDirectory(Library);
			timer.Tick += delegate { AnswerModal(); };
			timer.Start();
		}

		public string ConnectionString => "DSN=" + Library + ";SystemDB=DYNAMICS;CompanyDB=TWO;UserID=sa;Password=pw";

		/// <summary>Starts the form; the New dialog that Shown opens is cancelled unless answered.</summary>
		public MainForm Start(string[] args = null)
		{
			Form = new MainForm(args ?? new[] { ConnectionString });
			Pump();
			return Form;
		}

		/// <summary>A page made the way FileNew makes it once its dialog is answered.</summary>
		public P2.FileRec NewPage(string product = "Payroll", double width = 8.5, double height = 11)
		{
			Form.AddPage("Test.stbz", product, width, height);
			return Form.CurrentPage;
		}

		public static void Pump()
		{
			for (int i = 0; i < 5; i++)
				Application.DoEvents();
		}

		void AnswerModal()
		{
			foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
			{
				if (f == Form || !f.Modal || !f.Visible)
					continue;
				FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
				if (text != null)
					Messages.Add((string)text.GetValue(f));
				if (Answers.Count > 0)
					Answers.Dequeue()(f);
				else
					f.DialogResult = text != null ? DialogResult.No : DialogResult.Cancel;
			}
		}

		/// <summary>Calls a member of the form by name, private ones included.</summary>
		public object Call(string name, params object[] args)
		{
			MethodInfo m = typeof(MainForm).GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
				.First(x => x.Name == name && x.GetParameters().Length == args.Length
					&& x.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(b => b));
			try
			{
				return m.Invoke(m.IsStatic ? null : Form, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		public T Field<T>(string name) =>
			(T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(Form);

		public void Dispose()
		{
			timer.Stop();
			if (Form != null)
				Form.Dispose();
			MainForm.AddFieldForm = null;
			timer.Dispose();
			try { Directory.Delete(Library, true); } catch (IOException) { }
		}
	}
}
