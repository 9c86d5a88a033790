using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The tests share the FLICKR_STUB_DATA variable and Windows Forms, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FlickrExplorer.Tests
{
	/// <summary>
	/// Each test runs Process on a small account written to a temporary folder: the member alice
	/// has the photosets Family (mum) and Holidays (beach, sea with a description and two tags),
	/// and cat in her photo stream only.
	/// </summary>
	public class ProcessTests : IDisposable
	{
		private readonly string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		private readonly string target;
		private readonly Process process;
		private ListView photos = new ListView { CheckBoxes = true, SmallImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit } };

		public ProcessTests()
		{
			Environment.SetEnvironmentVariable("FLICKR_STUB_DATA", data);
			WritePhoto("alice/Family/mum", Color.Red);
			WritePhoto("alice/Holidays/beach", Color.Yellow);
			WritePhoto("alice/Holidays/sea", Color.Blue);
			File.WriteAllLines(Path.Combine(data, "alice/Holidays/sea.txt"), new[] { "Waves", "sea", "summer" });
			WritePhoto("alice/cat", Color.Gray);
			target = Directory.CreateDirectory(Path.Combine(data, "saved")).FullName;
			process = new Process(true);
		}

		public void Dispose()
		{
			Directory.Delete(data, true);
		}

		private void WritePhoto(string name, Color color)
		{
			string file = Path.Combine(data, name + ".jpg");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			using (Bitmap bitmap = new Bitmap(16, 16))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(color);
				}
				bitmap.Save(file, ImageFormat.Jpeg);
			}
		}

		/// <summary>
		/// The photoset "bulk/Big" of 502 photos, black and white in turn, so that a thumbnail
		/// taken from a neighbour shows.
		/// </summary>
		private void WriteBigPhotoset()
		{
			for (int i = 0; i < 502; i++)
			{
				WritePhoto("bulk/Big/p" + i.ToString("000"), i % 2 == 0 ? Color.Black : Color.White);
			}
		}

		private string[] Tags()
		{
			return photos.Items.Cast<ListViewItem>().Select(item => (string)item.Tag).ToArray();
		}

		private void AssertEachThumbnailIsItsOwnPhoto()
		{
			foreach (ListViewItem item in photos.Items)
			{
				using (Bitmap photo = new Bitmap(Path.Combine(data, (string)item.Tag)))
				using (Bitmap thumbnail = (Bitmap)photos.SmallImageList.Images[item.ImageIndex])
				{
					Assert.Equal(photo.GetPixel(8, 8), thumbnail.GetPixel(8, 8));
				}
			}
		}

		private byte[] Photo(string name)
		{
			return File.ReadAllBytes(Path.Combine(data, name + ".jpg"));
		}

		private byte[] Saved(string name)
		{
			return File.ReadAllBytes(Path.Combine(target, name));
		}

		[Fact]
		public void PopulateTreeView_ListsThePhotosetsAndThePhotoStream()
		{
			TreeView tree = new TreeView();
			process.populateTreeView("alice", ref tree);

			TreeNode user = tree.Nodes[0];
			Assert.Equal("alice", user.Tag);
			Assert.Equal(new[] { "Photosets", "Photo Stream" }, user.Nodes.Cast<TreeNode>().Select(node => node.Text));
			Assert.Equal(new[] { "alice/Family|1", "alice/Holidays|2" }, user.Nodes[0].Nodes.Cast<TreeNode>().Select(node => node.Tag));
			Assert.Equal("Holidays", user.Nodes[0].Nodes[1].Text);
		}

		[Fact]
		public void PopulatePhotosList_ListsThePhotosetWithItsThumbnails()
		{
			process.populatePhotosList(ref photos, "alice/Holidays", 2);

			Assert.Equal(new[] { "alice/Holidays/beach.jpg", "alice/Holidays/sea.jpg" }, Tags());
			AssertEachThumbnailIsItsOwnPhoto();
		}

		[Fact]
		public void PopulatePhotosList_GivesThePhotosOfTheSecondPageTheirOwnThumbnails()
		{
			WriteBigPhotoset();
			process.populatePhotosList(ref photos, "bulk/Big", 502);

			Assert.Equal(502, photos.Items.Count);
			AssertEachThumbnailIsItsOwnPhoto();
		}

		[Fact]
		public void PopulatePhotoStream_ListsEveryPhotoOfTheMember()
		{
			process.populatePhotoStream(ref photos, "alice");

			Assert.Equal(new[] { "alice/Family/mum.jpg", "alice/Holidays/beach.jpg", "alice/Holidays/sea.jpg", "alice/cat.jpg" }, Tags());
			AssertEachThumbnailIsItsOwnPhoto();
		}

		[Fact]
		public void PreviewPhoto_ShowsThePictureAndItsDetails()
		{
			process.populatePhotosList(ref photos, "alice/Holidays", 2);
			PictureBox picture = new PictureBox();
			string desc = null;
			string meta = null;
			process.previewPhoto(ref picture, "alice/Holidays/sea.jpg", ref desc, ref meta, 2);

			Assert.Equal(new System.Drawing.Size(16, 16), picture.Image.Size);
			Assert.Equal("Title : sea\r\nDescription : Waves", desc);
			Assert.StartsWith("Title : sea\r\nOwner : alice\r\nDescription : Waves", meta);
			Assert.Contains("\r\nTags : \r\n  sea\r\n  summer\r\n", meta);
		}

		[Fact]
		public void SaveAs_WritesTheCheckedPhotos()
		{
			process.populatePhotosList(ref photos, "alice/Holidays", 2);
			photos.Items[1].Checked = true;
			process.saveAs(target, photos);

			Assert.Equal(new[] { "sea.jpg" }, Directory.GetFiles(target).Select(Path.GetFileName));
			Assert.Equal(Photo("alice/Holidays/sea"), Saved("sea.jpg"));
			Assert.False(photos.Items[1].Checked);
		}

		[Fact]
		public void SaveAs_WritesACheckedPhotoOfTheSecondPage()
		{
			WriteBigPhotoset();
			process.populatePhotosList(ref photos, "bulk/Big", 502);
			photos.Items[501].Checked = true;
			process.saveAs(target, photos);

			Assert.Equal(Photo("bulk/Big/p501"), Saved("p501.jpg"));
		}

		[Fact]
		public void SaveAs_OnAClash_KeepsRenamesOrOverwritesAsTheHandlerAnswers()
		{
			File.WriteAllText(Path.Combine(target, "beach.jpg"), "old");
			File.WriteAllText(Path.Combine(target, "sea.jpg"), "old");
			process.populatePhotosList(ref photos, "alice/Holidays", 2);
			List<string> clashes = new List<string>();
			bool overwrite = false;
			process.FileAlreadyExists += delegate(object sender, FileAlreadyExistsEventArgs e)
			{
				clashes.Add(e.FilePath + " -> " + e.NewFilePath);
				process.Overwrite = overwrite;
				process.AutomaticallyRename = e.NewFilePath == "sea-2.jpg";
			};

			// Keeps beach, renames sea.
			photos.Items[0].Checked = photos.Items[1].Checked = true;
			process.saveAs(target, photos);
			Assert.Equal(new[] { target + @"\beach.jpg -> beach-2.jpg", target + @"\sea.jpg -> sea-2.jpg" }, clashes);
			Assert.Equal("old", File.ReadAllText(Path.Combine(target, "beach.jpg")));
			Assert.Equal("old", File.ReadAllText(Path.Combine(target, "sea.jpg")));
			Assert.Equal(Photo("alice/Holidays/sea"), Saved("sea-2.jpg"));

			// Overwrites both.
			overwrite = true;
			photos.Items[0].Checked = photos.Items[1].Checked = true;
			process.saveAs(target, photos);
			Assert.Equal(Photo("alice/Holidays/beach"), Saved("beach.jpg"));
			Assert.Equal(Photo("alice/Holidays/sea"), Saved("sea.jpg"));
			Assert.Equal(new[] { "beach.jpg", "sea-2.jpg", "sea.jpg" }, Directory.GetFiles(target).Select(Path.GetFileName).OrderBy(name => name, StringComparer.Ordinal));
		}

		[Fact]
		public void MainForm_AChoiceForAllFiles_AnswersTheLaterClashesWithoutTheDialog()
		{
			File.WriteAllText(Path.Combine(target, "beach.jpg"), "old");
			File.WriteAllText(Path.Combine(target, "sea.jpg"), "old");
			int dialogs = 0;
			Timer timer = new Timer { Interval = 200 };
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
				{
					if (form is FileAlreadyExists)
					{
						// Rename, for all files.
						dialogs++;
						((CheckBox)form.Controls["chkAutomaticallyRename"]).Checked = true;
						((CheckBox)form.Controls["chkDoTheSameAction"]).Checked = true;
						((Button)form.Controls["button2"]).PerformClick();
					}
					else
					{
						// The question at start, answered No.
						form.Close();
					}
				}
			};
			timer.Start();
			Process joined = (Process)typeof(MainForm).GetField("process", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(new MainForm());
			joined.populatePhotosList(ref photos, "alice/Holidays", 2);
			photos.Items[0].Checked = photos.Items[1].Checked = true;
			joined.saveAs(target, photos);
			timer.Stop();

			Assert.Equal(1, dialogs);
			Assert.Equal(Photo("alice/Holidays/beach"), Saved("beach-2.jpg"));
			Assert.Equal(Photo("alice/Holidays/sea"), Saved("sea-2.jpg"));
		}

		[Fact]
		public void PopulateTreeView_OfAnUnknownMember_ShowsTheErrorInAMessageBox()
		{
			string comment = null;
			process.SendInfos += delegate(object sender, SendInfosEventArgs e) { comment = e.Comment; };
			List<Form> boxes = new List<Form>();
			Timer timer = new Timer { Interval = 200 };
			timer.Tick += delegate
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
				{
					boxes.Add(box);
					box.Close();
				}
			};
			timer.Start();
			TreeView tree = new TreeView();
			process.populateTreeView("nobody", ref tree);
			timer.Stop();

			Assert.Single(boxes);
			Assert.Equal("Error : User not found", comment);
		}
	}
}
