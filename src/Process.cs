/*
 * Wraps a FlickrNet client for a Windows Forms photo explorer. The constructor loads the
 * configuration and logs in, either anonymously or through a browser token round trip. The
 * populate methods then fill a TreeView with a user's photosets and a ListView with thumbnails,
 * previewPhoto builds text for one photo, and saveAs writes checked photos to a folder. Progress
 * and errors go out through SendInfos, and name clashes go through FileAlreadyExists, whose
 * handler can set the overwrite and rename flags that saveAs reads right after raising it.
 * populatePhotosList sets photoSetId, which previewPhoto and saveAs page through, so a photoset
 * must be opened before previewing or saving from it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Drawing;
using System.Windows.Forms;
using System.Configuration;
using System.Diagnostics;

using FlickrNet;

using Microsoft.Practices.EnterpriseLibrary.Configuration;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;

namespace FlickrExplorer
{
	/// <summary>
	/// Description résumée de Process.
	/// </summary>
	public class Process
	{
		public const string SharedSecret = "YOUR_SHARED_SECRET";

		public Flickr flickr;
		public bool anonymous;
		/// <summary>
		/// Settings section read through the Enterprise Library ConfigurationManager; it supplies
		/// the API key, the auth token and the proxy settings, and reloadConfig replaces it.
		/// </summary>
		public configuration cfg;
		/// <summary>
		/// Set by populatePhotosList; previewPhoto and saveAs request pages of this set, so they
		/// work on the last opened photoset.
		/// </summary>
		public string photoSetId;

		/// <summary>
		/// Progress text shared with DownloadingPicture, which int.Parses the number and count, so
		/// both must hold integer text before any download raises that event.
		/// </summary>
		private string saveAs_PhotoTitle;
		private string saveAs_PhotoNumber;
		private string saveAs_PhotoCount;

		/// <summary>
		/// Overwrite and AutomaticallyRename act on a single clash: saveAs sets Overwrite back to
		/// false after each written file unless AlwaysOverwrite is set.
		/// </summary>
		public bool AlwaysOverwrite;
		public bool NeverOverwrite;
		public bool Overwrite;
		public bool AutomaticallyRename;
		public bool AlwaysAutomaticallyRename;
		public bool NeverAutomaticallyRename;

		public Auth token;

		/// <summary>
		/// Raised by StopProcess, checked inside saveAs between photos, and set back to false when
		/// saveAs ends so the next save runs.
		/// </summary>
		private bool stopProcess = false;

		private WebProxy proxy;

        #region Events
        public event SendInfosEventHandler SendInfos;
        public event FileAlreadyExistsEventHandler FileAlreadyExists;
        #endregion Events
		
		/// <summary>
		/// Messages are dropped when no handler is attached to SendInfos.
		/// </summary>
		private void Log(string comment)
		{ 
            if (SendInfos != null)
            {
                SendInfos(this, new SendInfosEventArgs(comment));
            }
		}

		/// <summary>
		/// Callers pass a percentage as current and 100 as total.
		/// </summary>
		private void Log(string comment, int current, int total)
		{ 
            if (SendInfos != null)
            {
                SendInfos(this, new SendInfosEventArgs(comment, current, total));
            }
		}

		/// <summary>
		/// Sends the full exception text unless the "debug" app setting is exactly "0"; a missing
		/// setting reads as null, which is not "0", so it also gives the full text. The text is
		/// returned so callers can show it in a message box.
		/// </summary>
		private string Log(Exception ex)
		{
			string comment = "";
			if(ConfigurationSettings.AppSettings["debug"] != "0")
			{
				comment = ex.ToString();
			}
			else
			{
				comment = "Error : " + ex.Message;
			}
			
			if (SendInfos != null)
			{
                SendInfos(this, new SendInfosEventArgs(comment));
            }

			return comment;
		}

		/// <summary>
		/// Only saveAs reads the flag. Its loops call Application.DoEvents, so a click can run this
		/// during a save, and the save stops at its next check.
		/// </summary>
		public void StopProcess()
		{
			stopProcess = true;
		}

		/// <summary>
		/// The trailing backslash keeps "C:\Photos" from matching "C:\PhotosOld\a.jpg", and
		/// GetFullPath resolves ".." so a title such as "..\a" resolves outside the folder and
		/// returns false.
		/// </summary>
		private static bool IsInsideFolder(string folder, string path)
		{
			string basePath = Path.GetFullPath(folder + @"\");
			string fullPath = Path.GetFullPath(path);
			return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Page size for PhotosetsGetPhotos; the page arithmetic in populatePhotosList,
		/// previewPhoto and saveAs depends on it.
		/// </summary>
		private int PhotosPerPage = 500;
		/// <summary>
		/// Ordered from largest to smallest; saveAs downloads the first of these labels that the
		/// photo offers.
		/// </summary>
		private string[] _sizesPossible = {"Original", "Large", "Medium", "Small", "Thumbnail"};

		/// <summary>
		/// Clearing the stored token means a non-anonymous login always goes through the browser
		/// approval step in Login.
		/// </summary>
		public Process(bool anonymousLogin)
		{
			try
			{ 
				cfg = ConfigurationManager.GetConfiguration(configuration.FlickrExplorerSettings) as configuration;

				//Pour toujours forcer la connexion en début d'utilisation de l'applet
				cfg.AuthToken.Token = null;
			
				anonymous = anonymousLogin;

				Log("Connection in progress ...");

				Login();

				// Attached after Login because Login creates the client; if Login throws, the
				// handler is never attached.
				flickr.DownloadingPicture += new DownloadingPictureEventHandler(DownloadingPicture); 
			}
			catch(Exception ex)
			{
				// A true result from the "General" policy is answered with a message box showing
				// the logged text.
				if(ExceptionPolicy.HandleException(ex, "General"))
				{
					MessageBox.Show(Log(ex));
				}
			}
		}

		/// <summary>
		/// Three paths: anonymous uses only the API key; with no token it runs the frob exchange;
		/// otherwise it reuses cfg.AuthToken. The token is assigned to cfg in memory, and nothing
		/// here writes it back to storage.
		/// </summary>
		private void Login()
		{
			if(anonymous)
			{
				flickr = new Flickr(cfg.APIKey);
				SetProxy();
			}
			else
			{
				if(cfg.AuthToken.Token == null)
				{
					flickr = new Flickr(cfg.APIKey, SharedSecret);
					
					SetProxy();

					string frob = flickr.AuthGetFrob();	
					string url = flickr.AuthCalcUrl(frob, AuthLevel.Read);

					// Opens the read-level authorization URL in the default browser.
					System.Diagnostics.Process.Start(url);

					// The modal box blocks until the user confirms, so AuthGetToken runs only
					// after the frob has been approved.
					MessageBox.Show("The Flickr website is opened to authenticate, click here when it's done.");

					token = flickr.AuthGetToken(frob);
					cfg.AuthToken = token;

					flickr.AuthToken = token.Token;
				}
				else
				{
					token = cfg.AuthToken;
					flickr = new Flickr(cfg.APIKey, SharedSecret, token.Token);

					SetProxy();
				}
			}
		}

		/// <summary>
		/// An empty ProxyAddress leaves the client's proxy untouched; credentials are attached only
		/// when ProxyAuthenticationRequired is set.
		/// </summary>
		private void SetProxy()
		{
			if(cfg.ProxyAddress.Length > 0)
			{
				proxy = new WebProxy(cfg.ProxyAddress);
				if(cfg.ProxyAuthenticationRequired)
				{
					NetworkCredential networkcredential = new NetworkCredential(cfg.ProxyUser, cfg.ProxyPassword);
					proxy.Credentials = networkcredential;
				}
			
				flickr.Proxy = proxy;
			}
		}

		/// <summary>
		/// Floats avoid integer division: photo 3 of 8 gives 37.5, and Math.Round's default
		/// midpoint-to-even rule turns that into 38 percent, while int division would give 0.
		/// </summary>
		private void DownloadingPicture(object sender, DownloadingPictureEventArgs e)
		{
			float current = int.Parse(saveAs_PhotoNumber);
			float total = int.Parse(saveAs_PhotoCount);

			int percentageComplete = (int)Math.Round( (current / total) * 100 , 0);

			Log("Loading : " + saveAs_PhotoTitle + " (" + saveAs_PhotoNumber + "/" + saveAs_PhotoCount + ") -> " + e.BytesRead + " bytes read.", percentageComplete, 100);
		}

		/// <summary>
		/// Does not call Login or SetProxy, so the existing client keeps the API key and proxy it
		/// was built with.
		/// </summary>
		public void reloadConfig()
		{
			try
			{ 
				Log("Reloading configuration ...");

				cfg = ConfigurationManager.GetConfiguration(configuration.FlickrExplorerSettings) as configuration;

				Log("Configuration reloaded ...");
			}
			catch(Exception ex)
			{
				if(ExceptionPolicy.HandleException(ex, "General"))
				{
					MessageBox.Show(Log(ex));
				}
			}
		}

		/// <summary>
		/// Builds a root node tagged with the user name, holding two folder nodes, and fills only
		/// "Photosets". DoEvents between the blocking Flickr calls keeps the form repainting.
		/// </summary>
		public void populateTreeView(string userName, ref TreeView Arborescence)
		{
			try
			{
				Log("Loading arborescence ...");

				TreeNode tvwInitNode = new TreeNode("User : " + userName);
				tvwInitNode.ImageIndex = 2;
              	tvwInitNode.SelectedImageIndex = 2;
				tvwInitNode.StateImageIndex = 2;
				tvwInitNode.Tag = userName;
				Arborescence.Nodes.Add(tvwInitNode);

				TreeNode tvwPhotoSets = new TreeNode("Photosets");
				tvwPhotoSets.ImageIndex = 0;
              	tvwPhotoSets.SelectedImageIndex = 0;
				tvwPhotoSets.StateImageIndex = 0;
				tvwInitNode.Nodes.Add(tvwPhotoSets);
				
				TreeNode tvwPhotoStream = new TreeNode("Photo Stream");
				tvwPhotoStream.ImageIndex = 0;
              	tvwPhotoStream.SelectedImageIndex = 0;
				tvwPhotoStream.StateImageIndex = 0;
				tvwInitNode.Nodes.Add(tvwPhotoStream);

				Application.DoEvents();

				FoundUser user = flickr.PeopleFindByUsername(userName);

				Application.DoEvents();

				Photosets photoSets = flickr.PhotosetsGetList(user.UserId);

				// The collection is null when the user has no photosets, leaving the folder empty.
				if(photoSets.PhotosetCollection != null) 
				{	
					foreach(Photoset photoSet in photoSets.PhotosetCollection)
					{
						Application.DoEvents();

						TreeNode tvwPhotoSet = new TreeNode(photoSet.Title);	
						// Packs the set id and photo count, the two values populatePhotosList
						// takes, into one tag.
						tvwPhotoSet.Tag = photoSet.PhotosetId + "|" + photoSet.NumberOfPhotos;
						tvwPhotoSet.ImageIndex = 1;
						tvwPhotoSet.SelectedImageIndex = 1;
						tvwPhotoSet.StateImageIndex = 1;
						tvwPhotoSets.Nodes.Add(tvwPhotoSet);
					}
				}		
			
				Log("Arborescence loaded.");
			}
			catch(Exception ex)
			{
				if(ExceptionPolicy.HandleException(ex, "General"))
				{
					MessageBox.Show(Log(ex));
				}
			}
		}

		/// <summary>
		/// Each page takes two passes: first it adds an empty item tagged with each photo id, then
		/// it downloads thumbnails for the items just added. Both the list and the image list are
		/// cleared first, so thumbnail j lines up with item j.
		/// </summary>
		public void populatePhotosList(ref ListView PhotosList, string photosetId, int numberOfPhotos)
		{
			try
			{
				Log("Opening photoset ...");

				//On remet à vide la liste
				ImageList photoListSmallImageList = PhotosList.SmallImageList;

				PhotosList.Clear(); 
				photoListSmallImageList.Images.Clear();
				//Stocker l'ID du set courant
				photoSetId = photosetId;

				//Compteur
				int currentLastPhotoNumber = 0;
				int lastPhotoCount = 0; 

				// Integer division happens before Ceiling: 1200 photos gives 1200/500 = 2, then 3
				// pages; 300 photos gives 0 + 1 = 1 page.
				double pagesCount = Math.Ceiling( (double)(numberOfPhotos / PhotosPerPage) ) + 1;

				for(int i = 1; i<=pagesCount; i++)
				{
					Photoset photos = flickr.PhotosetsGetPhotos(photosetId, i, PhotosPerPage);

					foreach(Photo photo in photos.PhotoCollection)
					{
						currentLastPhotoNumber++;

						Log("Loading photo name : Page " + i + "/" + pagesCount + ", Photo " + currentLastPhotoNumber + "/" + numberOfPhotos );
						
						ListViewItem photoListViewItem = new ListViewItem();
						photoListViewItem.Tag = photo.PhotoId;
						PhotosList.Items.Add( photoListViewItem );
						
						Application.DoEvents();
					}

					saveAs_PhotoCount = PhotosList.Items.Count.ToString();

					// Starts at the first item added for this page; j - (i-1)*500 maps it into the
					// page, so on page 2 item 500 is page index 0.
					for(int j = lastPhotoCount; j<PhotosList.Items.Count; j++)
					{
						saveAs_PhotoNumber = (j+1).ToString();

						Log("Loading photo thumbnail : Page " + i + "/" + pagesCount + ", Photo " + saveAs_PhotoNumber + "/" + numberOfPhotos );
									
						Photo thisPhoto = photos.PhotoCollection[j - ((i-1) * PhotosPerPage)];
						// A thumbnail is added only when the page photo matches the item's id at
						// the same position.
						if(thisPhoto.PhotoId == PhotosList.Items[j].Tag.ToString())
						{
							try
							{
								photoListSmallImageList.Images.Add(Image.FromStream( flickr.DownloadPicture(thisPhoto.ThumbnailUrl) ));
							
								PhotosList.Items[j].ImageIndex = j;

								Application.DoEvents();
							}
							catch(ArgumentOutOfRangeException)
							{
								break;
							}
							catch(FlickrException)
							{
								// Passes Flickr errors up to the outer policy handler.
								throw;
							}
						}
						
						Application.DoEvents();
					}

					// Marks where the next page's thumbnail pass begins.
					lastPhotoCount = currentLastPhotoNumber;
				}
			}
			catch(IndexOutOfRangeException)
			{
				//On ne fait rien, c'est juste que le PhotosetGetPhotos ne peut pas renvoyer de valeur etant donné que l'arbo. était 
				//vide de départ.
			}
			catch(Exception ex)
			{
				if(ExceptionPolicy.HandleException(ex, "General"))
				{
					MessageBox.Show(Log(ex));
				}
			}
		}

		/// <summary>
		/// Same two-pass fill without paging: one PhotosSearch call gives every item. The argument
		/// goes to PeopleFindByUsername. photoSetId is not changed, so later previews and saves
		/// still use the last opened set.
		/// </summary>
		public void populatePhotoStream(ref ListView PhotosList, string UserId)
		{
			try
			{
				Log("Opening Photo Stream ...");

				//On remet à vide la liste
				ImageList photoListSmallImageList = PhotosList.SmallImageList;

				PhotosList.Clear(); 
				photoListSmallImageList.Images.Clear();

				FoundUser user = flickr.PeopleFindByUsername(UserId);
				Photos photos = flickr.PhotosSearch(user.UserId);

				int i = 0;
				foreach(Photo photo in photos.PhotoCollection)
				{
					i++;

					Log("Loading photo name : " + i + "/" + photos.PhotoCollection.Length);
						
					ListViewItem photoListViewItem = new ListViewItem();
					photoListViewItem.Tag = photo.PhotoId;
					PhotosList.Items.Add( photoListViewItem );
						
					Application.DoEvents();
				}

				saveAs_PhotoCount = PhotosList.Items.Count.ToString();

				i = 0;
				for(; i<PhotosList.Items.Count; i++)
				{
					saveAs_PhotoNumber = (i+1).ToString();

					Log("Loading photo thumbnail : " + saveAs_PhotoNumber + "/" + saveAs_PhotoCount );
									
					Photo thisPhoto = photos.PhotoCollection[i];
					if(thisPhoto.PhotoId == PhotosList.Items[i].Tag.ToString())
					{
						try
						{
							photoListSmallImageList.Images.Add(Image.FromStream( flickr.DownloadPicture(thisPhoto.ThumbnailUrl) ));
						
							// Valid because the image list was cleared and thumbnails are added in
							// item order.
							PhotosList.Items[i].ImageIndex = i;
						}
						catch(ArgumentOutOfRangeException)
						{
							break;
						}
						catch(FlickrException)
						{
							throw;
						}
					}
						
					Application.DoEvents();
				}
			}
			catch(IndexOutOfRangeException)
			{
				//On ne fait rien, c'est juste que le ne peut pas renvoyer de valeur etant donné que l'arbo. était 
				//vide de départ.
			}
			catch(Exception ex)
			{
				if(ExceptionPolicy.HandleException(ex, "General"))
				{
					MessageBox.Show(Log(ex));
				}
			}
		}

		/// <summary>
		/// Pages through photoSetId until the id is found, using true division here: 1200 photos
		/// gives 2.4, so 3 pages. It is not wrapped in try, so Flickr errors reach the caller, and
		/// if the id is never found, desc and meta stay empty.
		/// </summary>
		public void previewPhoto(ref PictureBox photoPreview, string photoId, ref string desc, ref string meta, int numberOfPhotos)
		{
			meta = "";
			desc = "";
			Photo photo = null;
			
			Log("Looking for the photo information ...");

			double pagesCount = Math.Ceiling( (double)numberOfPhotos / PhotosPerPage );

			for(int i = 1; i<=pagesCount; i++)
			{
				Photoset photos = flickr.PhotosetsGetPhotos(photoSetId, i, PhotosPerPage);
				foreach(Photo thisPhoto in photos.PhotoCollection)
				{
					if(thisPhoto.PhotoId == photoId)
					{
						photo = thisPhoto;
						break;
					}
				}

				if(photo != null)
				{
					Log("Loading : " + photo.Title + " ...");

					photoPreview.Image = (Image.FromStream( flickr.DownloadPicture(photo.SmallUrl) ));

					PhotoInfo photoInfo = flickr.PhotosGetInfo(photo.PhotoId);

					desc = "Title : " + photo.Title + "\r\n" + "Description : " + photoInfo.Description;

					meta = "Title : " + photo.Title;
					meta += "\r\nOwner : " + photo.OwnerName;
					meta += "\r\nDescription : " + photoInfo.Description;
					meta += "\r\nDate taken : " + photo.DateTaken;
					meta += "\r\nDate uploaded : " + photo.DateUploaded;
					if (photoInfo.Tags != null)
					{
						meta += "\r\n";
						meta += "\r\nTags : ";
						// Any failure while listing tags leaves the "Tags :" heading with no
						// entries.
						try
						{
							foreach(PhotoInfoTag tag in photoInfo.Tags.TagCollection)
							{
								meta += "\r\n  " + tag.TagText;
							}
						}
						catch
						{
						}
					}
					meta += "\r\n";
					meta += "\r\nLicense : " + photo.License;
					meta += "\r\nPublic : " + photo.IsPublic;
					meta += "\r\nFriend : " + photo.IsFriend;
					meta += "\r\nFamily : " + photo.IsFamily;
					meta += "\r\nComments count : " + photoInfo.CommentsCount;
					if(photoInfo.Notes.NoteCollection != null)
					{
						meta += "\r\n";
						meta += "\r\nNotes : ";
						foreach(PhotoInfoNote note in photoInfo.Notes.NoteCollection)
						{
							meta += "\r\n" + note.AuthorName + " wrote : " + note.NoteText;
						}
					}
					if(photoInfo.ExifTagCollection != null)
					{
						meta += "\r\n";
						meta += "\r\nTags EXIF : ";
						foreach(ExifTag exifTag in photoInfo.ExifTagCollection)
						{
							meta += "\r\n" + exifTag.Label + " : " + exifTag.Tag;
						}
					}
			
					// Sends an empty message as a blank status.
					Log("");

					break;
				}
			}

			
		}

		/// <summary>
		/// For each page of photoSetId, checked items are matched by id to that page's photos. A
		/// name clash is then resolved, the largest available size is chosen, and the bytes are
		/// written. Page count comes from the ListView's item count.
		/// </summary>
		public void saveAs(string selectedPath, ListView PhotosList)
		{
			string completePath = string.Empty;
			string source = string.Empty;
			string photoFormat = ".jpg";

			ArrayList alreadyCheckedPhoto = new ArrayList();

			float totalCheckedPhotosCount = PhotosList.CheckedItems.Count;
			double pagesCount = Math.Ceiling( (double)PhotosList.Items.Count / PhotosPerPage );

			for(int i = 1; i<=pagesCount; i++)
			{
				Log(string.Empty, 1, 100);

				Photoset photos = flickr.PhotosetsGetPhotos(photoSetId, i, PhotosPerPage);

				// Reset per page, so the displayed numbering and percentage restart on each page.
				int currentLastPhotoNumber = 0;
				saveAs_PhotoCount = PhotosList.CheckedItems.Count.ToString();

				float current = 0;
				
				foreach(ListViewItem item in PhotosList.CheckedItems)
				{
					Application.DoEvents();

					if(stopProcess) 
					{
						break;
					}

					string itemTag = (string)item.Tag;

					foreach(Photo photo in photos.PhotoCollection)
					{
						Application.DoEvents();

						if(photo.PhotoId == itemTag)
						{
							try
							{
								currentLastPhotoNumber++;

								saveAs_PhotoTitle = photo.Title;
								saveAs_PhotoNumber = currentLastPhotoNumber.ToString();

								current = currentLastPhotoNumber;
								int percentageComplete = (int)Math.Round( (current / totalCheckedPhotosCount) * 100 , 0);
								Log("Saving photo : page " + i + "/" + pagesCount + ", " + photo.Title + " (" + currentLastPhotoNumber + "/" + PhotosList.CheckedItems.Count + ") ..." , percentageComplete, 100);
						
								Application.DoEvents();
					
								// The file name comes straight from the photo title. Titles that
								// repeat within one folder end up in the rename path below.
								completePath = selectedPath + @"\" + photo.Title + photoFormat;

								#region OverWriting process
								// Finds the first free numbered name: with "Sunset.jpg" and
								// "Sunset-2.jpg" present, it proposes "Sunset-3.jpg".
								if(File.Exists(completePath))
								{
									int occurence = 2;
									string completePath2 = completePath.Replace(photoFormat, "-" + occurence + photoFormat);
									while(File.Exists(completePath2)) 
									{
										occurence++;
										completePath2 = completePath.Replace(photoFormat, "-" + occurence + photoFormat);
									}

									string newName = Path.GetFileName(completePath2);
									// The handler gets the existing path and the proposed name;
									// Overwrite and the rename flags are read just after it
									// returns.
									FileAlreadyExists(this, new FileAlreadyExistsEventArgs(completePath, newName));

									// The rename applies only when not overwriting and when this
									// photo id has not already been saved in this call.
									if(!Overwrite && !alreadyCheckedPhoto.Contains(photo.PhotoId))
									{
										if(AlwaysAutomaticallyRename || AutomaticallyRename)
										{
											completePath = completePath2;
										}
									}
								}
								#endregion

								//Ecrire la photo
								if(Overwrite || !File.Exists(completePath))
								{
									// Checks the same quote-replaced path that is written below; a
									// path outside selectedPath goes to the per-photo catch.
									if(!IsInsideFolder(selectedPath, completePath.Replace("\"", "'")))
									{
										throw new IOException("Invalid file name : " + completePath);
									}

									Sizes sizes = flickr.PhotosGetSizes(photo.PhotoId);
						
									// Walks _sizesPossible first so a larger size wins; if no
									// label matches, source keeps the previous photo's URL or the
									// empty string.
									bool done = false;
									foreach (string size in _sizesPossible)
									{
										foreach (FlickrNet.Size size2 in sizes.SizeCollection)
										{
											if (String.Compare(size, size2.Label, true) == 0)
											{
												source = size2.Source;
												done = true;
												break; 
											}
										}
										if (done) break;
									}

									Stream stream = null;
									try
									{
										stream = flickr.DownloadPicture(source);
									}
									catch (ArgumentException)
									{
										// On ArgumentException the FlickrNet cache is flushed and
										// the download retried once; a second failure reaches the
										// per-photo catch.
										Flickr.FlushCache();
										stream = flickr.DownloadPicture(source);
									}
									

									#region "Different filename fix"
									// Echappe les doubles quotes sinon la méthode Path.Combine fait tout exploser dès qu'elle en trouve une
									// -> NotSupportedException
									completePath = completePath.Replace("\"", "'");
									#endregion

									// The StreamWriter is used only for its BaseStream. The whole
									// picture is read into memory using stream.Length.
									StreamWriter stWrtStream = new StreamWriter(completePath);
									BinaryReader binRdr	= new BinaryReader(stream);	
									BinaryWriter binWtr	= new BinaryWriter(stWrtStream.BaseStream);
									try
									{
										Byte[] strct        = binRdr.ReadBytes(Convert.ToInt32(stream.Length));
										binWtr.Write(strct);
									}
									finally
									{
										binWtr.Close();
										binRdr.Close();
										stream.Close();
									}

									// Makes an overwrite answer cover only this one file.
									if(!AlwaysOverwrite)
									{
										Overwrite = false;
									}
					
									// Unchecking marks the photo as saved, and its id goes into
									// alreadyCheckedPhoto for the rename check.
									item.Checked = false;

									alreadyCheckedPhoto.Add(photo.PhotoId);

									Application.DoEvents();

									// Leaves the photo loop; the checked-item loop then sees the
									// flag and stops too.
									if(stopProcess) 
									{
										break;
									}
								}
							}
							catch(Exception ex)
							{
								if(ExceptionPolicy.HandleException(ex, "General"))
								{
									MessageBox.Show(Log(ex));
								}
							}
						}
					}
				}
			}

			// Reset so a stop request affects only the save it interrupted.
			stopProcess = false;
		}
	}
}
