/*
 * Holds one wallpaper collection record as settable properties: its type and subtype, date, a
 * previous photo URL and a publisher id.
 */
using System;
using Newtonsoft.Json;
using Microsoft.WindowsAzure.MobileServices;

namespace WallpaperStudio10
{
	public class WallpaperCollection
	{
		public string CollectionType { get; set; }
		public string CollectionSubType { get; set; }
		public DateTimeOffset CollectionDate { get; set; }
		public string PreviousWallpaperPhotoUrl { get; set; }
        public string PublisherId { get; set; }
    }
}
