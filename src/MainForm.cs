using System;
using System.Windows.Forms;

namespace FlickrExplorer
{
	/// <summary>
	/// Main window: a member's photosets and photo stream in the tree, the thumbnails of the
	/// selected one in the list, and the selected photo's preview and details on the right.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lbUserName;
		private System.Windows.Forms.TextBox txtUserName;
		private System.Windows.Forms.Button btnOpen;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnStop;
		private System.Windows.Forms.Button btnReloadConfig;
		private System.Windows.Forms.TreeView tvwArborescence;
		private System.Windows.Forms.ListView lvwPhotos;
		private System.Windows.Forms.ImageList imlThumbnails;
		private System.Windows.Forms.PictureBox picPreview;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.TextBox txtMeta;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.StatusBar statusBar;
		private System.ComponentModel.IContainer components;

		private Process process;

		public MainForm()
		{
			InitializeComponent();

			bool signIn = MessageBox.Show("Do you want to sign in to a Flickr account ?", "Flickr Explorer", MessageBoxButtons.YesNo) == DialogResult.Yes;
			process = new Process(!signIn);
			process.SendInfos += new SendInfosEventHandler(process_SendInfos);
			process.FileAlreadyExists += new FileAlreadyExistsEventHandler(process_FileAlreadyExists);
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Code généré par le Concepteur Windows Forms

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lbUserName = new System.Windows.Forms.Label();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.btnOpen = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnStop = new System.Windows.Forms.Button();
			this.btnReloadConfig = new System.Windows.Forms.Button();
			this.tvwArborescence = new System.Windows.Forms.TreeView();
			this.lvwPhotos = new System.Windows.Forms.ListView();
			this.imlThumbnails = new System.Windows.Forms.ImageList(this.components);
			this.picPreview = new System.Windows.Forms.PictureBox();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.txtMeta = new System.Windows.Forms.TextBox();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.SuspendLayout();
			// 
			// lbUserName
			// 
			this.lbUserName.Location = new System.Drawing.Point(8, 11);
			this.lbUserName.Name = "lbUserName";
			this.lbUserName.Size = new System.Drawing.Size(56, 16);
			this.lbUserName.Text = "Member :";
			// 
			// txtUserName
			// 
			this.txtUserName.Location = new System.Drawing.Point(64, 8);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new System.Drawing.Size(160, 20);
			this.txtUserName.TabIndex = 0;
			// 
			// btnOpen
			// 
			this.btnOpen.Location = new System.Drawing.Point(232, 7);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(75, 23);
			this.btnOpen.TabIndex = 1;
			this.btnOpen.Text = "Open";
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// btnSave
			// 
			this.btnSave.Location = new System.Drawing.Point(320, 7);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(150, 23);
			this.btnSave.TabIndex = 2;
			this.btnSave.Text = "Save checked photos...";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnStop
			// 
			this.btnStop.Location = new System.Drawing.Point(478, 7);
			this.btnStop.Name = "btnStop";
			this.btnStop.Size = new System.Drawing.Size(75, 23);
			this.btnStop.TabIndex = 3;
			this.btnStop.Text = "Stop";
			this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
			// 
			// btnReloadConfig
			// 
			this.btnReloadConfig.Location = new System.Drawing.Point(561, 7);
			this.btnReloadConfig.Name = "btnReloadConfig";
			this.btnReloadConfig.Size = new System.Drawing.Size(130, 23);
			this.btnReloadConfig.TabIndex = 4;
			this.btnReloadConfig.Text = "Reload configuration";
			this.btnReloadConfig.Click += new System.EventHandler(this.btnReloadConfig_Click);
			// 
			// tvwArborescence
			// 
			this.tvwArborescence.HideSelection = false;
			this.tvwArborescence.Location = new System.Drawing.Point(8, 40);
			this.tvwArborescence.Name = "tvwArborescence";
			this.tvwArborescence.Size = new System.Drawing.Size(200, 480);
			this.tvwArborescence.TabIndex = 5;
			this.tvwArborescence.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvwArborescence_AfterSelect);
			// 
			// lvwPhotos
			// 
			this.lvwPhotos.CheckBoxes = true;
			this.lvwPhotos.HideSelection = false;
			this.lvwPhotos.Location = new System.Drawing.Point(216, 40);
			this.lvwPhotos.MultiSelect = false;
			this.lvwPhotos.Name = "lvwPhotos";
			this.lvwPhotos.Size = new System.Drawing.Size(320, 480);
			this.lvwPhotos.SmallImageList = this.imlThumbnails;
			this.lvwPhotos.TabIndex = 6;
			this.lvwPhotos.View = System.Windows.Forms.View.SmallIcon;
			this.lvwPhotos.SelectedIndexChanged += new System.EventHandler(this.lvwPhotos_SelectedIndexChanged);
			// 
			// imlThumbnails
			// 
			this.imlThumbnails.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imlThumbnails.ImageSize = new System.Drawing.Size(75, 75);
			// 
			// picPreview
			// 
			this.picPreview.Location = new System.Drawing.Point(544, 40);
			this.picPreview.Name = "picPreview";
			this.picPreview.Size = new System.Drawing.Size(240, 180);
			this.picPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// txtDescription
			// 
			this.txtDescription.Location = new System.Drawing.Point(544, 228);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.ReadOnly = true;
			this.txtDescription.Size = new System.Drawing.Size(240, 60);
			this.txtDescription.TabIndex = 7;
			// 
			// txtMeta
			// 
			this.txtMeta.Location = new System.Drawing.Point(544, 296);
			this.txtMeta.Multiline = true;
			this.txtMeta.Name = "txtMeta";
			this.txtMeta.ReadOnly = true;
			this.txtMeta.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtMeta.Size = new System.Drawing.Size(240, 224);
			this.txtMeta.TabIndex = 8;
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(8, 528);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(776, 16);
			// 
			// statusBar
			// 
			this.statusBar.Name = "statusBar";
			// 
			// MainForm
			// 
			this.ClientSize = new System.Drawing.Size(792, 572);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lbUserName,
																		  this.txtUserName,
																		  this.btnOpen,
																		  this.btnSave,
																		  this.btnStop,
																		  this.btnReloadConfig,
																		  this.tvwArborescence,
																		  this.lvwPhotos,
																		  this.picPreview,
																		  this.txtDescription,
																		  this.txtMeta,
																		  this.progressBar,
																		  this.statusBar});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "MainForm";
			this.Text = "Flickr Explorer";
			this.ResumeLayout(false);
		}
		#endregion

		private void btnOpen_Click(object sender, System.EventArgs e)
		{
			process.populateTreeView(txtUserName.Text, ref tvwArborescence);
		}

		private void tvwArborescence_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// A photoset node's tag holds "photosetId|numberOfPhotos"; the member node above
			// "Photo Stream" holds the member name.
			if(e.Node.Parent != null && e.Node.Parent.Text == "Photosets")
			{
				string[] photoset = ((string)e.Node.Tag).Split('|');
				process.populatePhotosList(ref lvwPhotos, photoset[0], int.Parse(photoset[1]));
			}
			else if(e.Node.Text == "Photo Stream")
			{
				process.populatePhotoStream(ref lvwPhotos, (string)e.Node.Parent.Tag);
			}
		}

		private void lvwPhotos_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(lvwPhotos.SelectedItems.Count == 1)
			{
				string desc = null;
				string meta = null;
				process.previewPhoto(ref picPreview, (string)lvwPhotos.SelectedItems[0].Tag, ref desc, ref meta, lvwPhotos.Items.Count);
				txtDescription.Text = desc;
				txtMeta.Text = meta;
			}
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
			if(folderBrowser.ShowDialog(this) == DialogResult.OK)
			{
				// A choice made for all files lasts for one save only.
				process.AlwaysOverwrite = false;
				process.NeverOverwrite = false;
				process.AlwaysAutomaticallyRename = false;
				process.NeverAutomaticallyRename = false;
				process.saveAs(folderBrowser.SelectedPath, lvwPhotos);
			}
		}

		private void btnStop_Click(object sender, System.EventArgs e)
		{
			process.StopProcess();
		}

		private void btnReloadConfig_Click(object sender, System.EventArgs e)
		{
			process.reloadConfig();
		}

		private void process_SendInfos(object sender, SendInfosEventArgs e)
		{
			statusBar.Text = e.Comment;
			if(e.Total > 0)
			{
				progressBar.Maximum = e.Total;
				progressBar.Value = e.Current;
			}
		}

		private void process_FileAlreadyExists(object sender, FileAlreadyExistsEventArgs e)
		{
			// Once the user has chosen for all files, the later clashes of this save are
			// answered without the dialog.
			if(process.AlwaysOverwrite || process.NeverOverwrite || process.AlwaysAutomaticallyRename || process.NeverAutomaticallyRename)
			{
				process.Overwrite = process.AlwaysOverwrite;
				process.AutomaticallyRename = process.AlwaysAutomaticallyRename;
				return;
			}

			FileAlreadyExists fileAlreadyExists = new FileAlreadyExists();
			fileAlreadyExists.FilePath = e.FilePath;
			fileAlreadyExists.NewFilePath = e.NewFilePath;
			process.Overwrite = fileAlreadyExists.ShowDialog(this) == DialogResult.OK;
			process.AutomaticallyRename = fileAlreadyExists.AutomaticallyRename;

			if(fileAlreadyExists.DoTheSameAction)
			{
				process.AlwaysOverwrite = process.Overwrite;
				process.NeverOverwrite = !process.Overwrite;
				process.AlwaysAutomaticallyRename = process.AutomaticallyRename;
				process.NeverAutomaticallyRename = !process.AutomaticallyRename;
			}
		}
	}
}
