/*
 * Shows a fixed-size modal prompt with a caption, a label and a centred text box, which the
 * three-argument constructor fills in. The user's choice comes back as the form's DialogResult
 * from the Cancel and OK buttons or the Esc and Enter keys, and Value reads the text box live.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Grand
{
	/// <summary>
	/// Modal prompt for one string; read Value after ShowDialog returns OK.
	/// </summary>
	public class InputBox : Form
	{
		private IContainer components;
		private Label label1;
		private TextBox textBox1;
		private Button button1;
		private Button button2;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InputBox()
		{
			eubSsbdK97gmqXthiQ.eUc9bjVI2hakELayvm.i1VTZkczkLxDx();
			// The caption, label and text keep the string-table defaults that InitializeComponent
			// sets.
			this.InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InputBox(string text, string label, string value)
		{
			eubSsbdK97gmqXthiQ.eUc9bjVI2hakELayvm.i1VTZkczkLxDx();
			// This must run before the next three lines, because the label and text box are null
			// until InitializeComponent creates them.
			this.InitializeComponent();
			base.Text = text;
			this.label1.Text = label;
			this.textBox1.Text = value;
		}

		public string Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// This returns the typed text even after Cancel, so callers check DialogResult
				// before trusting it.
				return this.textBox1.Text;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Bring the dialog to the foreground so typing goes to it even when the owning window
			// is not active.
			API.SetForegroundWindow(base.Handle.ToInt32());
			// Focus is set after showing, since focusing a control before the form is visible has
			// no effect.
			this.textBox1.Focus();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void button1_Click(object sender, EventArgs e)
		{
			// Button1 is Cancel and button2 is OK; the AcceptButton and CancelButton settings
			// below depend on this pairing.
			base.DialogResult = DialogResult.Cancel;
			base.Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void button2_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.OK;
			base.Close();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.textBox1 = new TextBox();
			this.button1 = new Button();
			this.button2 = new Button();
			base.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Font = new Font(Resources.StringTable.GetString(5916), 12f);
			this.label1.Location = new Point(22, 21);
			this.label1.Name = Resources.StringTable.GetString(5924);
			this.label1.Size = new Size(56, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = Resources.StringTable.GetString(5940);
			this.textBox1.Font = new Font(Resources.StringTable.GetString(5956), 12f);
			this.textBox1.Location = new Point(27, 49);
			this.textBox1.Name = Resources.StringTable.GetString(5964);
			this.textBox1.Size = new Size(148, 26);
			this.textBox1.TabIndex = 1;
			this.textBox1.TextAlign = HorizontalAlignment.Center;
			this.button1.DialogResult = DialogResult.Cancel;
			this.button1.Location = new Point(25, 97);
			this.button1.Name = Resources.StringTable.GetString(5984);
			this.button1.Size = new Size(75, 25);
			this.button1.TabIndex = 2;
			this.button1.Text = Resources.StringTable.GetString(6002);
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new EventHandler(this.button1_Click);
			this.button2.Location = new Point(106, 97);
			this.button2.Name = Resources.StringTable.GetString(6010);
			this.button2.Size = new Size(75, 25);
			this.button2.TabIndex = 3;
			this.button2.Text = Resources.StringTable.GetString(6028);
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new EventHandler(this.button2_Click);
			base.AcceptButton = this.button2;
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.CancelButton = this.button1;
			base.ClientSize = new Size(191, 134);
			base.Controls.Add(this.button2);
			base.Controls.Add(this.button1);
			base.Controls.Add(this.textBox1);
			base.Controls.Add(this.label1);
			base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			base.Name = Resources.StringTable.GetString(6036);
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterScreen;
			base.Text = Resources.StringTable.GetString(6056);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
