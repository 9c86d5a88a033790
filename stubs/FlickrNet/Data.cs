// Stand-in for the FlickrNet data classes: only the members that the program reads.
using System;

namespace FlickrNet
{
	public class Auth
	{
		public string Token { get; set; }
	}

	public class FoundUser
	{
		public string UserId { get; set; }
	}

	public class Photosets
	{
		public Photoset[] PhotosetCollection { get; set; }
	}

	public class Photoset
	{
		public string PhotosetId { get; set; }
		public string Title { get; set; }
		public int NumberOfPhotos { get; set; }
		public Photo[] PhotoCollection { get; set; }
	}

	public class Photos
	{
		public Photo[] PhotoCollection { get; set; }
	}

	public class Photo
	{
		public string PhotoId { get; set; }
		public string Title { get; set; }
		public string OwnerName { get; set; }
		public string ThumbnailUrl { get; set; }
		public string SmallUrl { get; set; }
		public DateTime DateTaken { get; set; }
		public DateTime DateUploaded { get; set; }
		public int License { get; set; }
		public bool IsPublic { get; set; }
		public bool IsFriend { get; set; }
		public bool IsFamily { get; set; }
	}

	public class PhotoInfo
	{
		public string Description { get; set; }
		public PhotoInfoTags Tags { get; set; }
		public int CommentsCount { get; set; }
		public PhotoInfoNotes Notes { get; set; }
		public ExifTag[] ExifTagCollection { get; set; }
	}

	public class PhotoInfoTags
	{
		public PhotoInfoTag[] TagCollection { get; set; }
	}

	public class PhotoInfoTag
	{
		public string TagText { get; set; }
	}

	public class PhotoInfoNotes
	{
		public PhotoInfoNote[] NoteCollection { get; set; }
	}

	public class PhotoInfoNote
	{
		public string AuthorName { get; set; }
		public string NoteText { get; set; }
	}

	public class ExifTag
	{
		public string Label { get; set; }
		public string Tag { get; set; }
	}

	public class Sizes
	{
		public Size[] SizeCollection { get; set; }
	}

	public class Size
	{
		public string Label { get; set; }
		public string Source { get; set; }
	}
}
