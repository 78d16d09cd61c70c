/*
 * Defines the bindable models behind the wallpaper screens. These are single wallpapers with a
 * numeric status code, colours, tags, folders and categories, plus group types that each own an
 * ObservableCollection created in their constructor. Setters raise PropertyChanged under their own
 * property name. Read-only values derived from other fields raise nothing, and a binding must
 * re-read them. MainPageGroups nests wallpaper groups two levels deep. DetailPackage bundles
 * everything one wallpaper's detail view needs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;
using Android.Graphics;
using System.Runtime.CompilerServices;



namespace WallpaperStudio10.ViewModels
{
    /// <summary>
    /// The main holder for each wallpaper.
    /// </summary>
    public class WallpaperData : INotifyPropertyChanged
	{


		private int _id;
		public int Id
		{
			get { return _id; }
			set
			{
				_id = value;
				OnPropertyChanged("Id");
			}
		}

		private string _themeCat;
		public string ThemeCat
		{
			get { return _themeCat; }
			set
			{
				_themeCat = value;
				OnPropertyChanged("ThemeCat");
			}
		}

		/// <summary>
		/// An alias of ThemeCat with write-once behaviour: it assigns only while ThemeCat is still
		/// null and raises no notification. Once ThemeCat holds a value, writes through Category
		/// are ignored. Writes through ThemeCat always replace it.
		/// </summary>
		public string Category
		{
			get { return _themeCat; }
			set
			{
				if(_themeCat == null)
				_themeCat = value;
			}
		}

		private string _photoUrl;
		public string PhotoUrl
		{
			get { return _photoUrl; }
			set
			{
				_photoUrl = value;
				OnPropertyChanged("PhotoUrl");
			}
		}

		private string _miniPhotoUrl;
		public string MiniPhotoUrl
		{
			get { return _miniPhotoUrl; }
			set
			{
				_miniPhotoUrl = value;
				OnPropertyChanged("MiniPhotoUrl");
			}
		}

		private int _rating;
		public int Rating
		{
			get { return _rating; }
			set
			{
				_rating = value;
				OnPropertyChanged("Rating");
			}
		}

		private string _title;
		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				OnPropertyChanged("Title");
			}
		}

		private string _description;
		public string Description
		{
			get { return _description; }
			set
			{
				_description = value;
				OnPropertyChanged("Description");
			}
		}

		private int _publisherId;
		public int PublisherId
		{
			get { return _publisherId; }
			set
			{
				_publisherId = value;
				OnPropertyChanged("PublisherId");
			}
		}

		/// <summary>
		/// Holds DateTime.MinValue until a value is assigned.
		/// </summary>
		private DateTime _uploaded;
		public DateTime Uploaded
		{
			get { return _uploaded; }
			set
			{
				_uploaded = value;
				OnPropertyChanged("Uploaded");
			}
		}

		private int _moderated;
		/// <summary>
		/// The setter raises only "Active", so IsActive, IsDeactivated and Status, which are all
		/// derived from this code, are not announced when it changes.
		/// </summary>
		public int Moderated
		{
			get { return _moderated; }
			set
			{
				_moderated = value;
				OnPropertyChanged("Moderated");
			}
		}

		private int _active;
		public int Active
		{
			get { return _active; }
			set
			{
				_active = value;
				OnPropertyChanged("Active");
			}
		}

		/// <summary>
		/// True for any code other than 0. This includes 5, so a deactivated wallpaper
		/// (IsDeactivated true) also reports IsActive true.
		/// </summary>
		public bool IsActive
		{
			get
			{
				if(_active == 0)
					return false ;
				else
					return true;
			}
		}
		public bool IsDeactivated
		{
			get
			{
				if (_active == 5)
					return true;
				else
					return false;
			}
		}
		/// <summary>
		/// Maps the code to a label. 0 gives "Under Moderation", 5 gives "Deactivated", and any
		/// other value, for example 1 or 3, gives "Active".
		/// </summary>
		public string Status
		{
			get
			{
				if(_active == 0)
					return "Under Moderation";
				else if(_active == 5)
					return "Deactivated";
				else
					return "Active";
			}
		}

		private bool _isInFavorite;
		public bool IsInFavorite
		{
			get { return _isInFavorite; }
			set
			{
				_isInFavorite = value;
				OnPropertyChanged("IsInFavorite");
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Every setter passes its name explicitly, so CallerMemberName is never used. The handler
		/// copy guards against an unsubscribe between the check and the call.
		/// </summary>
		protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
		{
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion


    }
	/// <summary>
	/// The observable collection of wallpapers.
	/// </summary>
	public class WallpaperGroup : INotifyPropertyChanged
	{
		private ObservableCollection<WallpaperData> _wallpapers;
		public ObservableCollection<WallpaperData> Wallpapers
		{
			get { return _wallpapers; }
			set
			{
				_wallpapers = value;
				OnPropertyChanged("Wallpapers");
			}
		}


		/// <summary>
		/// Constructor.
		/// </summary>
		public WallpaperGroup()
		{
			// The collection is created through the setter, so Wallpapers is never null after
			// construction. Replacing it later raises "Wallpapers".
			Wallpapers = new ObservableCollection<WallpaperData>();
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
		{
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
	/// <summary>
	/// No constructor and no notification: Items stays null until assigned, and changes to Title or
	/// Items are not announced.
	/// </summary>
	public class WallpapersByGroup
	{
		public string Title { get; set; }      // inner list category item
		public List<WallpaperData> Items { get; set; }

	}



	/// <summary>
	/// Stores the colour values as strings with no parsing or validation here. Each setter raises
	/// its own property name.
	/// </summary>
	public class WallpaperColor : INotifyPropertyChanged
	{


		private int _id;
		public int Id
		{
			get { return _id; }
			set
			{
				_id = value;
				OnPropertyChanged("Id");
			}
		}

		private string _color;
		public string Color
		{
			get { return _color; }
			set
			{
				_color = value;
				OnPropertyChanged("Color");
			}
		}

		private string _paletteColor;
		public string PaletteColor
		{
			get { return _paletteColor; }
			set
			{
				_paletteColor = value;
				OnPropertyChanged("PaletteColor");
			}
		}

		private string _paletteColorParent;
		public string PaletteColorParent
		{
			get { return _paletteColorParent; }
			set
			{
				_paletteColorParent = value;
				OnPropertyChanged("PaletteColorParent");
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
		{
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
	public class ColorGroup : INotifyPropertyChanged
	{
		private ObservableCollection<WallpaperColor> _wallpaperColors;
		public ObservableCollection<WallpaperColor> WallpaperColors
		{
			get { return _wallpaperColors; }
			set
			{
				_wallpaperColors = value;
				OnPropertyChanged("WallpaperColors");
			}
		}


		/// <summary>
		/// Constructor.
		/// </summary>
		public ColorGroup()
		{
			WallpaperColors = new ObservableCollection<WallpaperColor>();
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
		{
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
	public class WallpaperTag : INotifyPropertyChanged
	{
		private int _id;
		public int Id
		{
			get { return _id; }
			set
			{
				_id = value;
				OnPropertyChanged("Id");
			}
		}

		private string _tag;
		public string Tag
		{
			get { return _tag; }
			set
			{
				_tag = value;
				OnPropertyChanged("Tag");
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
		{
			// The null-conditional call reads the event field once, which has the same effect as
			// copying the handler into a local before checking it.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
	/// <summary>
	/// Does not implement INotifyPropertyChanged. Tags starts as an empty collection, but assigning
	/// a new one is not announced.
	/// </summary>
	public class TagGroup
	{
		public ObservableCollection<WallpaperTag> Tags { get; set; }

		public TagGroup()
		{
			Tags = new ObservableCollection<WallpaperTag>();
		}
	}




	public class WallpaperFolder : INotifyPropertyChanged
	{
		private string _folderName;
		public string FolderName
		{
			get { return _folderName; }
			set
			{
				_folderName = value;
				OnPropertyChanged("FolderName");
			}
		}

		private ObservableCollection<WallpaperData> _folderWallpapers;
		public ObservableCollection<WallpaperData> FolderWallpapers
		{
			get { return _folderWallpapers; }
			set
			{
				_folderWallpapers = value;
				OnPropertyChanged("FolderWallpapers");
			}
		}

		/// <summary>
		/// Set independently of FolderWallpapers. Nothing in this class keeps it equal to that
		/// collection's Count, and FolderWallpapers itself stays null until assigned.
		/// </summary>
		private int _wallpaperCount;
		public int WallpaperCount
		{
			get { return _wallpaperCount; }
			set
			{
				_wallpaperCount = value;
				OnPropertyChanged("WallpaperCount");
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

	}
	/// <summary>
	/// The observable collection of folders.
	/// </summary>
	public class FolderGroup : INotifyPropertyChanged
	{
		private ObservableCollection<WallpaperFolder> _folders;
		public ObservableCollection<WallpaperFolder> Folders
		{
			get { return _folders; }
			set
			{
				_folders = value;
				OnPropertyChanged("Folders");
			}
		}


		/// <summary>
		/// Constructor.
		/// </summary>
		public FolderGroup()
		{
			// Creating the collection in the constructor means Folders starts empty rather than
			// null.
			Folders = new ObservableCollection<WallpaperFolder>();
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}


	/// <summary>
	/// The main holder for each category.
	/// </summary>
	public class WallpaperCategory : INotifyPropertyChanged
	{
		private string _defaultName;
		public string DefaultName
		{
			get { return _defaultName; }
			set
			{
				_defaultName = value;
				OnPropertyChanged("DefaultName");
			}
		}
		private string _categoryNameForeign;
		public string CategoryNameForeign
		{
			get { return _categoryNameForeign; }
			set
			{
				_categoryNameForeign = value;
				OnPropertyChanged("CategoryNameForeign");
			}
		}
		private string _imageUrl;
		public string ImageUrl
		{
			get { return _imageUrl; }
			set
			{
				_imageUrl = value;
				OnPropertyChanged("ImageUrl");
			}
		}
		private int _promoted;
		public int Promoted
		{
			get { return _promoted; }
			set
			{
				_promoted = value;
				OnPropertyChanged("Promoted");
			}
		}

		private string _color;
		public string Color
		{
			get { return _color; }
			set
			{
				_color = value;
				OnPropertyChanged("Color");
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
    /// <summary>
    /// The observable collection of categories.
    /// </summary>
    public class CategoryGroup : INotifyPropertyChanged
    {
		private ObservableCollection<WallpaperCategory> _categories;
		public ObservableCollection<WallpaperCategory> Categories
		{
			get { return _categories; }
			set
			{
				_categories = value;
				OnPropertyChanged("Categories");
			}
		}


        /// <summary>
        /// Constructor.
        /// </summary>
        public CategoryGroup()
        {
			Categories = new ObservableCollection<WallpaperCategory>();
        }

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
    }

    /// <summary>
    /// Main overall view model.
    /// </summary>
    public class MainPageGroups : INotifyPropertyChanged
    {
		private ObservableCollection<WallpaperGroup> _mainGroups;
		public ObservableCollection<WallpaperGroup> MainGroups
		{
			get { return _mainGroups; }
			set
			{
				_mainGroups = value;
				OnPropertyChanged("MainGroups");
			}
		}


        /// <summary>
        /// Constructor.
        /// </summary>
        public MainPageGroups()
        {
			// Each entry is a WallpaperGroup with its own Wallpapers collection. A view binds the
			// outer list, then each group's inner list, and changes at either level come from that
			// level's collection.
			MainGroups = new ObservableCollection<WallpaperGroup>();
        }

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
    }



	/// <summary>
	/// A plain container with no constructor or notification, so every group and the publisher stay
	/// null until set. WallpaperId is stored on its own and is not checked against the groups'
	/// contents.
	/// </summary>
	public class DetailPackage
	{
		public int WallpaperId { get; set; }
		public WallpaperGroup SimilarWallpapers { get; set; }
		public ColorGroup WallpaperColors{ get; set; }
		public TagGroup WallpaperTags { get; set; }
		public PublisherData Publisher { get; set; } 
	}
}
