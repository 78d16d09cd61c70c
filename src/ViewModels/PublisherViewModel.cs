/*
 * Holds bindable data about publishers. Each PublisherData setter stores its value and raises
 * PropertyChanged under that property's own name, so bound views refresh one field at a time.
 * PublisherGroup wraps a collection of publishers that starts empty. CountryData is a plain pair
 * of strings with no change notification.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;




namespace WallpaperStudio10.ViewModels
{
	public class PublisherData  : INotifyPropertyChanged
    {
		private string _publisherId;
		/// <summary>
		/// PublisherId is a string here, while WallpaperData.PublisherId is an int, so matching a
		/// wallpaper to its publisher needs a conversion.
		/// </summary>
		public string PublisherId
		{
			get { return _publisherId; }
			set
			{
				_publisherId = value;
				OnPropertyChanged("PublisherId");
			}
		}

		private string _userId;
		public string UserId
		{
			get { return _userId; }
			set
			{
				_userId = value;
				OnPropertyChanged("UserId");
			}
		}

		private string _email;
		public string Email
		{
			get { return _email; }
			set
			{
				_email = value;
				OnPropertyChanged("Email");
			}
		}

		private string _publisherName;
		public string PublisherName
		{
			get { return _publisherName; }
			set
			{
				_publisherName = value;
				OnPropertyChanged("PublisherName");
			}
		}

		private string _name;
		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				OnPropertyChanged("Name");
			}
		}

		private string _gender;
		public string Gender
		{
			get { return _gender; }
			set
			{
				_gender = value;
				OnPropertyChanged("Gender");
			}
		}

		private int _age;
		public int Age
		{
			get { return _age; }
			set
			{
				_age = value;
				OnPropertyChanged("Age");
			}
		}

		private string _country;
		public string Country
		{
			get { return _country; }
			set
			{
				_country = value;
				OnPropertyChanged("Country");
			}
		}

		private string _web;
		public string Web
		{
			get { return _web; }
			set
			{
				_web = value;
				OnPropertyChanged("Web");
			}
		}


		private string _bgColor;
		public string BgColor
		{
			get { return _bgColor; }
			set
			{
				_bgColor = value;
				OnPropertyChanged("BgColor");
			}
		}

		private int _uploads;
		public int Uploads
		{
			get { return _uploads; }
			set
			{
				_uploads = value;
				OnPropertyChanged("Uploads");
			}
		}

		private int _likes;
		public int Likes
		{
			get { return _likes; }
			set
			{
				_likes = value;
				OnPropertyChanged("Likes");
			}
		}

		private string _provider;
		public string Provider
		{
			get { return _provider; }
			set
			{
				_provider = value;
				OnPropertyChanged("Provider");
			}
		}

		public string PhotoUrl
		{
			// Rebuilt on every read from _userId. The UserId setter raises only "UserId", so a
			// binding on PhotoUrl has to re-read it itself. A null id still yields a URL, with an
			// empty file name before ".jpg".
			get { return "http://lorrania.com/app/livelockthemes/windows10/users/" + this._userId + ".jpg"; }
		}

		private int _photoPrivate;
		public int PhotoPrivate
		{
			get { return _photoPrivate; }
			set
			{
				_photoPrivate = value;
				OnPropertyChanged("PhotoPrivate");
			}
		}

		private int _genderPrivate;
		public int GenderPrivate
		{
			get { return _genderPrivate; }
			set
			{
				_genderPrivate = value;
				OnPropertyChanged("GenderPrivate");
			}
		}

		private int _agePrivate;
		public int AgePrivate
		{
			get { return _agePrivate; }
			set
			{
				_agePrivate = value;
				OnPropertyChanged("AgePrivate");
			}
		}

		private int _countryPrivate;
		public int CountryPrivate
		{
			get { return _countryPrivate; }
			set
			{
				_countryPrivate = value;
				OnPropertyChanged("CountryPrivate");
			}
		}
		/// <summary>
		/// Assigning a new collection raises "Wallpapers". Adding or removing items is reported
		/// only by the collection's own events.
		/// </summary>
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
		private int _index;
		public int Index
		{
			get { return _index; }
			set
			{
				_index = value;
				OnPropertyChanged("Index");
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The handler is copied to a local first, so an unsubscribe between the null check and the
		/// call cannot leave a null delegate to invoke. Every setter passes its name explicitly, so
		/// CallerMemberName is never relied on.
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

    public class PublisherGroup : INotifyPropertyChanged
    {
		private ObservableCollection<PublisherData> _publishers;
		public ObservableCollection<PublisherData> Publishers
		{
			get { return _publishers; }
			set
			{
				_publishers = value;
				OnPropertyChanged("Publishers");
			}
		}

		/// <summary>
		/// Going through the setter means Publishers is never null after construction and the list
		/// starts empty.
		/// </summary>
		public PublisherGroup()
		{
			Publishers = new ObservableCollection<PublisherData>();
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

	public class PublisherModel
	{
		
		public PublisherModel(){
			
		}
	}

	/// <summary>
	/// Plain auto-properties with no change notification, unlike the other types in this file.
	/// Abbrevation keeps its spelling as a member name.
	/// </summary>
	public class CountryData
	{
		public string Abbrevation { get; set; }
		public string Name { get; set; }

	}
}
