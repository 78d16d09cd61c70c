/*
 * Keeps the app's wallpaper lists and the user's local collections in one view model. Each remote
 * list is fetched as JSON through Common.GetJsonAsync, deserialized into a WallpaperGroup field,
 * and in most cases cross-checked against the favorites list so that matching items get
 * IsInFavorite set. Favorites, history and folders are stored as JSON files in the personal
 * documents folder under names from Common, and every change rewrites the whole file. Favorite
 * toggles and likes are copied onto every cached list held by App.ViewModel, so the same wallpaper
 * shows the same state on every page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Support.Design.Widget;
using Java.IO;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Net.Http;
using Android.Graphics;
using Refractored.Controls;

namespace WallpaperStudio10.ViewModels
{
    /// <summary>
    /// Holds one replaceable field per screen; each Get method swaps in a new object instead of
    /// filling the old one, so views must read the property again after the awaited call.
    /// </summary>
    public class WallpaperModel
    {


        //----------------- 01 MainWallpaperGroups y Methods

        private MainPageGroups _mainWallpaperGroups = new MainPageGroups();
        /// <summary>
        /// Refers to a new object after each successful GetMainPageData, so any earlier reference a
        /// caller kept goes stale.
        /// </summary>
        public MainPageGroups MainWallpaperGroups { get { return _mainWallpaperGroups; } }


        /// <summary>
        /// Loads the sectioned main page, then marks favorites in every section, giving a nested
        /// loop of sections × items × favorites.
        /// </summary>
        public async Task GetMainPageData()
        {
            var response = await Common.GetJsonAsync("http://wallpapers.example/php/wallpapers_w10/getmaindata.php?platform=android");

            // A null response leaves the earlier groups in place.
            if (response == null) return;

            _mainWallpaperGroups = JsonConvert.DeserializeObject<MainPageGroups>(response);


            //favorites
            if (FavoriteWallpapers.Wallpapers.Count == 0)
            {
                GetFavoriteWallpapers();
            }

            // With no favorites there is nothing to mark and the nested loops are skipped.
            if (FavoriteWallpapers.Wallpapers.Count == 0) return;

            // Each item is compared by Id with each favorite; for 20 items and 5 favorites that is
            // 100 comparisons. A match only sets the flag to true and never clears it.
            foreach (var groupitem in MainWallpaperGroups.MainGroups)
            {
                foreach (var item in groupitem.Wallpapers)
                {
                    foreach (var fav in FavoriteWallpapers.Wallpapers)
                    {
                        if (item.Id == fav.Id)
                        {
                            item.IsInFavorite = true;
                        }
                    }
                }
            }

        }

        //----------------- 02 MainWallpaperGroup y Methods

        private WallpaperGroup _promotedWallpaperGroupMainPage = new WallpaperGroup();
        /// <summary>
        /// Replaced by each successful GetPromotedWallpaperGroup.
        /// </summary>
        public WallpaperGroup PromotedWallpaperGroupMainPage { get { return _promotedWallpaperGroupMainPage; } }

        /// <summary>
        /// Requests the wallpapers of the given category by its DefaultName, then marks favorites
        /// the same way as the main page.
        /// </summary>
        public async Task GetPromotedWallpaperGroup(WallpaperCategory cat)
        {
            // DefaultName is appended to the query without escaping.
            var response = await Common.GetJsonAsync("http://wallpapers.example/php/wallpapers_w10/getwallpaperbycat.php?category=" + cat.DefaultName);

            if (response == null) return;

            _promotedWallpaperGroupMainPage = JsonConvert.DeserializeObject<WallpaperGroup>(response);


            //favorites
            if (FavoriteWallpapers.Wallpapers.Count == 0)
            {
                GetFavoriteWallpapers();
            }

            // Returns early when, even after loading from disk, there are no favorites.
            if (FavoriteWallpapers.Wallpapers.Count == 0) return;

            foreach (var item in PromotedWallpaperGroupMainPage.Wallpapers)
            {
                foreach (var fav in FavoriteWallpapers.Wallpapers)
                {
                    if (item.Id == fav.Id)
                    {
                        item.IsInFavorite = true;
                    }
                }
            }
        }

        //----------------- 03 MainWallpaperGroup y Methods

        private WallpaperGroup _latestWallpaperGroupMainPage = new WallpaperGroup();
        /// <summary>
        /// Short newest list for the main page, separate from the full LatestWallpaperGroup.
        /// </summary>
        public WallpaperGroup LatestWallpaperGroupMainPage { get { return _latestWallpaperGroupMainPage; } }

        /// <summary>
        /// Fetches the newest wallpapers without the page parameter, so it gets the short main-page
        /// list, then marks favorites.
        /// </summary>
        public async Task GetLatestWallpapersMainPage()
        {
            var response = await Common.GetJsonAsync("http://wallpapers.example/php/wallpapers_w10/getwallpaperbynewest.php?platform=android");

            if (response == null) return;

            _latestWallpaperGroupMainPage = JsonConvert.DeserializeObject<WallpaperGroup>(response);


            //favorites
            if (FavoriteWallpapers.Wallpapers.Count == 0)
            {
                GetFavoriteWallpapers();
            }

            if (FavoriteWallpapers.Wallpapers.Count == 0) return;

            foreach (var item in LatestWallpaperGroupMainPage.Wallpapers)
            {
                foreach (var fav in FavoriteWallpapers.Wallpapers)
                {
                    if (item.Id == fav.Id)
                    {
                        item.IsInFavorite = true;
                    }
                }
            }
        }

        //----------------- 04 LatestWallpaperGroup y Methods

        private WallpaperGroup _latestWallpaperGroup = new WallpaperGroup();
        /// <summary>
        /// Full list of newest wallpapers, kept apart from the main-page version so each can be
        /// refreshed alone.
        /// </summary>
        public WallpaperGroup LatestWallpaperGroup { get { return _latestWallpaperGroup; } }

        /// <summary>
        /// Same newest query as the main page but with page=all, followed by the same favorite
        /// marking.
        /// </summary>
        public async Task GetLatestWallpaperGroup()
        {
            var response = await Common.GetJsonAsync("http://wallpapers.example/php/wallpapers_w10/getwallpaperbynewest.php?page=all&platform=android");
            if (response == null) return;

            _latestWallpaperGroup = JsonConvert.DeserializeObject<WallpaperGroup>(response);


            //favorites
            if (FavoriteWallpapers.Wallpapers.Count == 0)
            {
                GetFavoriteWallpapers();
            }

            if (FavoriteWallpapers.Wallpapers.Count == 0) return;

            foreach (var item in LatestWallpaperGroup.Wallpapers)
            {
                foreach (var fav in FavoriteWallpapers.Wallpapers)
                {
                    if (item.Id == fav.Id)
                    {
                        item.IsInFavorite = true;
                    }
                }
            }
        }

        //----------------- 05 PopularWallpapers y Methods

        private WallpaperGroup _popularWallpapers = new WallpaperGroup();
        public WallpaperGroup PopularWallpapers { get { return _popularWallpapers; } }

        /// <summary>
        /// Fetches the popular list for the given interval string, which is passed to the query
        /// unchanged, then marks favorites.
        /// </summary>
        public async Task GetPopularWallpapers(string popularType)
        {
            var response = await Common.GetJsonAsync("http://wallpapers.example/php/wallpapers_w10/getpopularinterval.php?platform=android&interval=" + popularType);

            if (response == null) return;

            _popularWallpapers = JsonConvert.DeserializeObject<WallpaperGroup>(response);


            //favorites
            if (FavoriteWallpapers.Wallpapers.Count == 0)
            {
                GetFavoriteWallpapers();
            }

            if (FavoriteWallpapers.Wallpapers.Count == 0) return;

            foreach (var item in _popularWallpapers.Wallpapers)
            {
                foreach (var fav in FavoriteWallpapers.Wallpapers)
                {
                    if (item.Id == fav.Id)
                    {
                        item.IsInFavorite = true;
                    }
                }
            }
        }

        //----------------- 06 SelectedPublisherWallpapers y Methods

        private WallpaperGroup _selectedPublisherWallpapers = new WallpaperGroup();
        /// <summary>
        /// Wallpapers of one chosen publisher, sorted by Id descending after loading; unlike most
        /// lists here, favorites are not marked.
        /// </summary>
        public WallpaperGroup SelectedPublisherWallpapers { get { return _selectedPublisherWallpapers; } }

        /// <summary>
        /// Downloads a publisher's wallpapers and makes sure the collection is never null.
        /// </summary>
        public async Task GetSelectedPublisherWallpapers(string publisherId)
        {

            var response = await Common.GetJsonAsync("http://wallpapers.example/php/wallpapers_w10/getwallpapersbypublisherselected.php?platform=android&publisherid=" + publisherId);

            if (response == null) return;


            _selectedPublisherWallpapers = JsonConvert.DeserializeObject<WallpaperGroup>(response);


            // A response without a Wallpapers array gives an empty collection, so the views and
            // SetAllIsInFavorite can enumerate it.
            if (_selectedPublisherWallpapers.Wallpapers == null)
            {
                _selectedPublisherWallpapers.Wallpapers = new ObservableCollection<WallpaperData> { };
            }
            else if (this.SelectedPublisherWallpapers.Wallpapers.Count > 1)
            {
                // Orders by Id descending; Ids 3, 9, 5 become 9, 5, 3. A new ObservableCollection
                // is assigned because OrderByDescending gives a sequence, not a collection.
                _selectedPublisherWallpapers.Wallpapers = new ObservableCollection<WallpaperData>(_selectedPublisherWallpapers.Wallpapers.OrderByDescending(p => p.Id));
            }
        }

        //----------------- 07 PublisherWallpapers y Methods

        private WallpaperGroup _publisherWallpapers = new WallpaperGroup();
        /// <summary>
        /// Wallpapers of a publisher from a second query that has no platform argument; not sorted
        /// and not marked as favorites.
        /// </summary>
        public WallpaperGroup PublisherWallpapers { get { return _publisherWallpapers; } }

        /// <summary>
        /// Fetches by publisher Id and replaces a null Wallpapers with an empty collection.
        /// </summary>
        public async Task GetPublisherWallpapers(string publisherId)
        {

            var response = await Common.GetJsonAsync("http://wallpapers.example/php/wallpapers_w10/getwallpapersbypublisher.php?publisherid=" + publisherId);

            if (response == null) return;


            _publisherWallpapers = JsonConvert.DeserializeObject<WallpaperGroup>(response);


            if (_publisherWallpapers.Wallpapers == null)
            {
                _publisherWallpapers.Wallpapers = new ObservableCollection<WallpaperData> { };
            }
        }

        //******************************************************************************

        //******************************************************************************

        //----------------- HistoryWallpapers y Methods

        private WallpaperGroup _historyWallpapers = new WallpaperGroup();
        /// <summary>
        /// Viewed wallpapers, newest first; loaded from disk by GetHistoryWallpapers and changed by
        /// AddToHistory and ClearHistory.
        /// </summary>
        public WallpaperGroup HistoryWallpapers { get { return _historyWallpapers; } }

        /// <summary>
        /// Reads the history file into the history group. Any read or parse error, such as a
        /// missing file, gives an empty collection.
        /// </summary>
        public void GetHistoryWallpapers()
        {
            // The file name comes from Common.HistoryKey, and AddToHistory and ClearHistory build
            // the same path.
            string localPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), Common.HistoryKey);

            try
            {
                string text;
                using (var streamReader = new StreamReader(localPath))
                {
                    text = streamReader.ReadToEnd();
                }
                _historyWallpapers.Wallpapers = JsonConvert.DeserializeObject<ObservableCollection<WallpaperData>>(text);
            }
            catch (Exception ex)
            {
                _historyWallpapers.Wallpapers = new ObservableCollection<WallpaperData> { };
            }

        }

        /// <summary>
        /// Empties the in-memory list and deletes the history file, so the next
        /// GetHistoryWallpapers falls into the error path and returns an empty list.
        /// </summary>
        public void ClearHistory()
        {
            _historyWallpapers.Wallpapers.Clear();
            Java.IO.File myFile = new Java.IO.File(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), Common.HistoryKey));
            myFile.Delete();
        }

        //******************************************************************************

        //----------------- FavoriteWallpapers y Methods

        private WallpaperGroup _favoriteWallpapers = new WallpaperGroup();
        /// <summary>
        /// Favorites list; other lists get their IsInFavorite flags by comparing against it.
        /// </summary>
        public WallpaperGroup FavoriteWallpapers { get { return _favoriteWallpapers; } }

        /// <summary>
        /// Loads the favorites file and marks every entry as a favorite, since the flag is stored
        /// per item and the list itself is the source of truth.
        /// </summary>
        public void GetFavoriteWallpapers()
        {


            string localPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), Common.FavKey);

            try
            {
                string text;

                using (var streamReader = new StreamReader(localPath))
                {
                    text = streamReader.ReadToEnd();
                }
                // Replaces the collection instead of adding to it, so calling this twice does not
                // duplicate entries.
                _favoriteWallpapers.Wallpapers = JsonConvert.DeserializeObject<ObservableCollection<WallpaperData>>(text);
            }
            catch (Exception ex)
            {
                // On a read or parse failure the whole group is replaced and the method returns
                // before the marking loop.
                _favoriteWallpapers = new WallpaperGroup();
                return;
            }



            // Sets the flag on every loaded item.
            if (_favoriteWallpapers.Wallpapers.Count > 0)
            {
                foreach (var item in _favoriteWallpapers.Wallpapers)
                {
                    item.IsInFavorite = true;
                }
            }
        }

        /// <summary>
        /// Toggles a wallpaper's favorite state based on its current IsInFavorite, updates every
        /// cached copy, then writes the list to disk.
        /// </summary>
        public void AddOrRemoveFavorite(WallpaperData selectedWallpaper)
        {

            if (selectedWallpaper.IsInFavorite == true)
            {
                // Loops backwards so that RemoveAt does not shift entries that are still to be
                // checked; every entry with the same Id is removed.
                for (int i = _favoriteWallpapers.Wallpapers.Count - 1; i >= 0; i--)
                {
                    if (_favoriteWallpapers.Wallpapers[i].Id == selectedWallpaper.Id)
                    {
                        _favoriteWallpapers.Wallpapers.RemoveAt(i);
                        // Clears the flag on every cached copy, including the passed item when it
                        // is one of them.
                        SetAllIsInFavorite(selectedWallpaper.Id, false);
                    }
                }


            }
            else 
            {
                // New favorites go to the front, so the list is newest first.
                _favoriteWallpapers.Wallpapers.Insert(0, selectedWallpaper);
                SetAllIsInFavorite(selectedWallpaper.Id, true);
            }


            string localPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), Common.FavKey);

            // When the last favorite is removed the file is deleted instead of written empty.
            if (FavoriteWallpapers.Wallpapers.Count == 0)
            {
                Java.IO.File myFile = new Java.IO.File(localPath);
                myFile.Delete();
                return;
            }

            // Serializes the whole list and overwrites the file (append is false).
            string json2 = JsonConvert.SerializeObject(this.FavoriteWallpapers.Wallpapers);
            try
            {
                // A write failure is caught and ignored, so memory and disk can differ until the
                // next successful write.
                using (var streamWriter = new StreamWriter(localPath, false))
                {
                    streamWriter.Write(json2);
                }
            }
            catch (Exception ex)
            {

            }


        }

        /// <summary>
        /// Sets IsInFavorite on every item with the given Id across all cached lists of
        /// App.ViewModel, not of this instance.
        /// </summary>
        private void SetAllIsInFavorite(int selectedWallpaperId, bool isInFavorite)
        {

            // ToList takes a copy, so the loop works on a snapshot of the collection.
            foreach (WallpaperData wd in App.ViewModel.FavoriteWallpapers.Wallpapers.ToList())
            {
                if (wd.Id == selectedWallpaperId)
                {
                    wd.IsInFavorite = isInFavorite;
                }
            }

            foreach (WallpaperData wd in App.ViewModel.LatestWallpaperGroupMainPage.Wallpapers.ToList())
            {
                if (wd.Id == selectedWallpaperId)
                {
                    wd.IsInFavorite = isInFavorite;
                }
            }

            // The main page has sections, so each section's items are searched.
            foreach (WallpaperGroup groups in App.ViewModel.MainWallpaperGroups.MainGroups.ToList())
            {
                foreach (WallpaperData wd in groups.Wallpapers.ToList())
                {
                    if (wd.Id == selectedWallpaperId)
                    {
                        wd.IsInFavorite = isInFavorite;
                    }
                }
            }

            foreach (WallpaperData wd in App.ViewModel.PopularWallpapers.Wallpapers.ToList())
            {
                if (wd.Id == selectedWallpaperId)
                {
                    wd.IsInFavorite = isInFavorite;
                }
            }

            foreach (WallpaperData wd in App.ViewModel.SelectedWallpaperCategoryList.Wallpapers.ToList())
            {
                if (wd.Id == selectedWallpaperId)
                {
                    wd.IsInFavorite = isInFavorite;
                }
            }

            // Five more groups handled in one loop; each must have a non-null Wallpapers, which
            // the search, color and publisher loaders make sure of after a successful fetch.
            foreach (WallpaperGroup group in new[] { App.ViewModel.PromotedWallpaperGroupMainPage, App.ViewModel.LatestWallpaperGroup, App.ViewModel.SelectedPublisherWallpapers, App.ViewModel.SearchWallpapers, App.ViewModel.ColorWallpapers })
            {
                foreach (WallpaperData wd in group.Wallpapers.ToList())
                {
                    if (wd.Id == selectedWallpaperId)
                    {
                        wd.IsInFavorite = isInFavorite;
                    }
                }
            }
        }

        //******************************************************************************

        //----------------- FolderGroup y Methods

        private FolderGroup _myFolders = new FolderGroup();
        /// <summary>
        /// User-made folders; the Folders collection stays as it was until GetFolders reads the
        /// folder file.
        /// </summary>
        public FolderGroup MyFolders { get { return _myFolders; } }

        /// <summary>
        /// Reads the folders file into MyFolders; on a read failure it returns and keeps the
        /// existing collection.
        /// </summary>
        public void GetFolders()
        {

            string localPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), Common.FolderKey);

            string text;
            try
            {
                using (var streamReader = new StreamReader(localPath))
                {
                    text = streamReader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                return;
            }

            // Parsing happens outside the try, so malformed JSON throws to the caller.
            _myFolders.Folders = JsonConvert.DeserializeObject<ObservableCollection<WallpaperFolder>>(text);

        }

        /// <summary>
        /// Removes a wallpaper from every folder with the given name, keeps the count in step, and
        /// rewrites the file.
        /// </summary>
        public void DeleteWallpaperFromFolderAsync(string folderName, WallpaperData selectedWallpaperData)
        {
            // Loads folders from disk first if they have not been read yet.
            if (_myFolders.Folders == null)
            {
                GetFolders();
            }

            foreach (WallpaperFolder wf in _myFolders.Folders.ToList())
            {
                if (wf.FolderName == folderName)
                {
                    // Every entry with a matching Id is removed, so duplicates go too; iterating a
                    // copy lets Remove change the real collection.
                    foreach (WallpaperData wd in wf.FolderWallpapers.ToList())
                    {
                        if (wd.Id == selectedWallpaperData.Id)
                        {
                            wf.FolderWallpapers.Remove(wd);
                        }
                    }
                    // An emptied folder gets a single marker entry with Id 1 and a fixed image
                    // path, and WallpaperCount 0 marks that this entry is not a real wallpaper.
                    if (wf.FolderWallpapers.Count == 0)
                    {
                        wf.FolderWallpapers.Add(new WallpaperData() { Id = 1, MiniPhotoUrl = "ms-appx:///Assets/emptyfolder.jpg" });
                        wf.WallpaperCount = 0;
                    }
                    else
                    {
                        // Otherwise the count equals the number of entries, for example 3 entries
                        // minus 1 gives 2.
                        wf.WallpaperCount = wf.FolderWallpapers.Count;
                    }

                }

            }

            // The folder path uses Common.FolderKey; this and the other folder methods overwrite
            // the whole file and ignore write errors.
            string localPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), Common.FolderKey);

            try
            {
                string json2 = JsonConvert.SerializeObject(this._myFolders.Folders);
                using (var streamWriter = new StreamWriter(localPath, false))
                {
                    streamWriter.Write(json2);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Adds a new folder at the front holding the marker entry and a count of 0, then saves.
        /// </summary>
        public void CreateNewFolder(string FolderName)
        {
            WallpaperGroup emptyGroup = new WallpaperGroup();
            // Relies on a new WallpaperGroup already having a non-null Wallpapers collection.
            emptyGroup.Wallpapers.Add(new WallpaperData() { Id = 1, MiniPhotoUrl = "ms-appx:///Assets/emptyfolder.jpg" });

            // Folders must already be non-null here. Names are not checked for duplicates, so two
            // folders can share a name and later name-based operations affect both.
            _myFolders.Folders.Insert(0, new WallpaperFolder() { FolderName = FolderName, FolderWallpapers = emptyGroup.Wallpapers, WallpaperCount = 0 });


            string localPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), Common.FolderKey);

            try
            {
                string json2 = JsonConvert.SerializeObject(this._myFolders.Folders);
                using (var streamWriter = new StreamWriter(localPath, false))
                {
                    streamWriter.Write(json2);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Adds a wallpaper to the front of each folder with the given name and saves.
        /// </summary>
        public void AddWallpaperToFolderAsync(string selectedFolderName, WallpaperData selectedWallpaper)
        {
            foreach (WallpaperFolder wf in _myFolders.Folders.ToList())
            {
                if (wf.FolderName == selectedFolderName)
                {
                    // A count of 0 means the folder holds only the marker entry, which is cleared
                    // before the first real wallpaper goes in.
                    if (wf.WallpaperCount == 0)
                    {
                        wf.FolderWallpapers.Clear();
                    }

                    wf.FolderWallpapers.Insert(0, selectedWallpaper);
                    // Count is the collection size after the insert; the first add to an empty
                    // folder gives 1 (marker removed), and adding to a folder of 2 gives 3.
                    wf.WallpaperCount = wf.FolderWallpapers.Count();
                }

            }

            string localPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), Common.FolderKey);

            try
            {
                string json2 = JsonConvert.SerializeObject(this._myFolders.Folders);
                using (var streamWriter = new StreamWriter(localPath, false))
                {
                    streamWriter.Write(json2);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Adds a wallpaper to the front of the history unless its Id is already there, reading the
        /// file again each time instead of trusting memory.
        /// </summary>
        public void AddToHistory(WallpaperData wpData)
        {
            string localPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), Common.HistoryKey);

            ObservableCollection<WallpaperData> historyCollection = new ObservableCollection<WallpaperData>();
            try
            {
                string text;

                using (var streamReader = new StreamReader(localPath))
                {

                    text = streamReader.ReadToEnd();
                }
                // A read or parse error gives an empty collection, so the first view creates the
                // file.
                historyCollection = JsonConvert.DeserializeObject<ObservableCollection<WallpaperData>>(text);
            }
            catch(Exception ex)
            {
                historyCollection = new ObservableCollection<WallpaperData>();
            }

            if (historyCollection != null)
            {
               
                // An Id already in the history leaves it where it is and returns without writing.
                if (historyCollection.Any(p => p.Id == wpData.Id) == false)
                {
                    historyCollection.Insert(0, wpData);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // A null result from deserialization, such as a file containing "null", ends the
                // method without saving or changing memory.
                historyCollection = new ObservableCollection<WallpaperData>();
                return;
            }

            // The in-memory history is replaced only on the success path, just before saving.
            this._historyWallpapers.Wallpapers = historyCollection;

            try
            {
                string json2 = JsonConvert.SerializeObject(this.HistoryWallpapers.Wallpapers);
                using (var streamWriter = new StreamWriter(localPath, false))
                {
                    streamWriter.Write(json2);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Removes every folder whose name equals the selected folder's name, then saves.
        /// </summary>
        public void DeleteFolderAsync(WallpaperFolder selectedWallpaperFolder)
        {
            // Iterates a copy because removing from an ObservableCollection while enumerating it
            // throws.
            foreach (WallpaperFolder wf in _myFolders.Folders.ToList())
            {
                if (wf.FolderName == selectedWallpaperFolder.FolderName)
                {
                    _myFolders.Folders.Remove(wf);
                }
            }

            string localPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), Common.FolderKey);

            try
            {
                string json2 = JsonConvert.SerializeObject(this._myFolders.Folders);
                using (var streamWriter = new StreamWriter(localPath, false))
                {
                    streamWriter.Write(json2);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Renames every folder that has the old name and saves; the new name is not checked
        /// against existing names.
        /// </summary>
        public void RenameFolder(WallpaperFolder selectedWallpaperFolder, string newFolderName)
        {
            foreach (WallpaperFolder wf in _myFolders.Folders.ToList())
            {
                if (wf.FolderName == selectedWallpaperFolder.FolderName)
                {
                    wf.FolderName = newFolderName;
                }
            }

            string localPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), Common.FolderKey);

            try
            {
                string json2 = JsonConvert.SerializeObject(this._myFolders.Folders);
                using (var streamWriter = new StreamWriter(localPath, false))
                {
                    streamWriter.Write(json2);
                }
            }
            catch (Exception ex)
            {

            }
        }

        //******************************************************************************

        //----------------- WallpaperCategories y Methods

        private CategoryGroup _wallpaperCategories = new CategoryGroup();
        public CategoryGroup WallpaperCategories { get { return _wallpaperCategories; } }

        /// <summary>
        /// Loads categories for the device's country, which Common.Getcountry supplies as a query
        /// argument.
        /// </summary>
        public async Task GetWallpaperCategories()
        {
            var country = Common.Getcountry();
            var response = await Common.GetJsonAsync("http://wallpapers.example/php/wallpapers_w10/getcategories.php?platform=android&countrycode=" + country);

            if (response == null) return;

            _wallpaperCategories = JsonConvert.DeserializeObject<CategoryGroup>(response);

        }

        //******************************************************************************

        //----------------- SelectedWallpaperCategoryList y Methods

        private WallpaperGroup _selectedWallpaperCategoryList = new WallpaperGroup();
        public WallpaperGroup SelectedWallpaperCategoryList { get { return _selectedWallpaperCategoryList; } }

        /// <summary>
        /// Fetches one category's wallpapers by name and marks favorites; this is the list that
        /// SetAllIsInFavorite and LikeAllCachedWallpaper update for category pages.
        /// </summary>
        public async Task GetSelectedWallpaperCategoryList(string SelectedCategory)
        {
            var response = await Common.GetJsonAsync("http://wallpapers.example/php/wallpapers_w10/getwallpaperbycat.php?platform=android&category=" + SelectedCategory);

            if (response == null) return;

            _selectedWallpaperCategoryList = JsonConvert.DeserializeObject<WallpaperGroup>(response);

            //favorites
            if (FavoriteWallpapers.Wallpapers.Count == 0)
            {
                GetFavoriteWallpapers();
            }

            // Skips the marking when there are no favorites.
            if (FavoriteWallpapers.Wallpapers.Count == 0) return;

            foreach (var item in _selectedWallpaperCategoryList.Wallpapers)
            {
                foreach (var fav in FavoriteWallpapers.Wallpapers)
                {
                    if (item.Id == fav.Id)
                    {
                        item.IsInFavorite = true;
                    }
                }
            }
        }

        //******************************************************************************

        //----------------- LikeWallpaper y Method
        public async Task LikeWallpaper(WallpaperData SelectedWallpaper)
        {
            var photoID = SelectedWallpaper.Id;
            // The device's Android ID identifies the user and is escaped for use in the query.
            string UserID = Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId);
            UserID = Uri.EscapeDataString(UserID);

            // A fresh GUID makes every request URL distinct.
            string url = "http://wallpapers.example/php/wallpapers_w10/setrating.php?PhotoID=" + photoID + "&UserID=" + UserID + "&cache=" + Guid.NewGuid().ToString();

            string responseText = "";

            HttpClient httpClient = new HttpClient();
            try
            {
                // Only null-reference and HTTP request errors are caught and turned into "error";
                // other exceptions reach the caller.
                responseText = await httpClient.GetStringAsync(new Uri(url));
            }
            catch (System.NullReferenceException)
            {
                responseText = "error";
            }
            catch (System.Net.Http.HttpRequestException)
            {
                responseText = "error";
            }

            // The comparison is exact and case-sensitive, so any other reply leaves local ratings
            // unchanged.
            if (responseText == "success")
            {
                LikeAllCachedWallpaper(SelectedWallpaper.Id);
            }

        }


        /// <summary>
        /// Adds 1 to Rating on every cached copy with the given Id across App.ViewModel's lists, so
        /// a wallpaper shown twice goes up on each copy.
        /// </summary>
        private void LikeAllCachedWallpaper(int selectedWallpaperId)
        {

            foreach (WallpaperData wd in App.ViewModel.FavoriteWallpapers.Wallpapers.ToList())
            {
                if (wd.Id == selectedWallpaperId)
                {
                    wd.Rating += 1;
                }
            }

            foreach (WallpaperData wd in App.ViewModel.LatestWallpaperGroupMainPage.Wallpapers.ToList())
            {
                if (wd.Id == selectedWallpaperId)
                {
                    wd.Rating += 1;
                }
            }

            // Each main page section is searched in turn.
            foreach (WallpaperGroup groups in App.ViewModel.MainWallpaperGroups.MainGroups.ToList())
            {
                foreach (WallpaperData wd in groups.Wallpapers.ToList())
                {
                    if (wd.Id == selectedWallpaperId)
                    {
                        wd.Rating += 1;
                    }
                }
            }

            foreach (WallpaperData wd in App.ViewModel.PopularWallpapers.Wallpapers.ToList())
            {
                if (wd.Id == selectedWallpaperId)
                {
                    wd.Rating += 1;
                }
            }

            foreach (WallpaperData wd in App.ViewModel.SelectedWallpaperCategoryList.Wallpapers.ToList())
            {
                if (wd.Id == selectedWallpaperId)
                {
                    wd.Rating += 1;
                }
            }

            foreach (WallpaperData wd in App.ViewModel.PromotedWallpaperGroupMainPage.Wallpapers.ToList())
            {
                if (wd.Id == selectedWallpaperId)
                {
                    wd.Rating += 1;
                }
            }

            foreach (WallpaperData wd in App.ViewModel.SelectedPublisherWallpapers.Wallpapers.ToList())
            {
                if (wd.Id == selectedWallpaperId)
                {
                    wd.Rating += 1;
                }
            }

            foreach (WallpaperData wd in App.ViewModel.SearchWallpapers.Wallpapers.ToList())
            {
                if (wd.Id == selectedWallpaperId)
                {
                    wd.Rating += 1;
                }
            }

            foreach (WallpaperData wd in App.ViewModel.ColorWallpapers.Wallpapers.ToList())
            {
                if (wd.Id == selectedWallpaperId)
                {
                    wd.Rating += 1;
                }
            }

            foreach (WallpaperData wd in App.ViewModel.LatestWallpaperGroup.Wallpapers.ToList())
            {
                if (wd.Id == selectedWallpaperId)
                {
                    wd.Rating += 1;
                }
            }

            // Similar wallpapers exist only when a detail package has been loaded with them, so a
            // null group ends the method here.
            if (App.ViewModel.CurrentDetailPackage.SimilarWallpapers == null) return;
            foreach (WallpaperData wd in App.ViewModel.CurrentDetailPackage.SimilarWallpapers.Wallpapers.ToList())
            {
                if (wd.Id == selectedWallpaperId)
                {
                    wd.Rating += 1;
                }
            }
        }

        //******************************************************************************

        //----------------- CurrentDetailPackage y Methods
        private DetailPackage _currentDetailPackage = new DetailPackage();
        /// <summary>
        /// Last detail package fetched; LikeAllCachedWallpaper reads its SimilarWallpapers.
        /// </summary>
        public DetailPackage CurrentDetailPackage { get { return _currentDetailPackage; } }
        /// <summary>
        /// Public field, not a property; this class never writes it.
        /// </summary>
        public WallpaperGroup CurrentDetailWallpaperGroup = new WallpaperGroup();

        /// <summary>
        /// Fetches the detail package for a wallpaper, with its category and publisher, and stores
        /// it as the current one.
        /// </summary>
        public async Task<DetailPackage> GetDetailPackage(int id, string category, int publisherID)
        {
            var response = await Common.GetJsonAsync("http://wallpapers.example/php/wallpapers_w10/getdetailpackage.php?wallpaperid=" + id + "&category=" + category + "&publisherid=" + publisherID);

            // With no response the previous package is returned unchanged.
            if (response == null) return _currentDetailPackage;

            // A parse error returns an empty package and does not touch the stored one.
            try
            {
                _currentDetailPackage = JsonConvert.DeserializeObject<DetailPackage>(response);
            }
            catch (Exception ex2)
            {
                return new DetailPackage();
            }

            if (_currentDetailPackage == null) return new DetailPackage();

            // A missing publisher is filled with fixed default values so the detail page always
            // has one to show.
            if (_currentDetailPackage.Publisher == null)
            {
                _currentDetailPackage.Publisher = (new PublisherData { Age =0,Country="Private",Gender="Private",PublisherName="Private",UserId="defaultprofile",BgColor="#FF5EADE2"});
            }
            return _currentDetailPackage;
        }

        //******************************************************************************

        //----------------- TagGroup and Methods

        private TagGroup _allTags = new TagGroup();
        public TagGroup Alltags { get { return _allTags; } }

        /// <summary>
        /// Loads all tags; GetMatchingTags filters this list.
        /// </summary>
        public async Task GetTags()
        {
            var response = await Common.GetJsonAsync("http://wallpapers.example/php/wallpapers_w10/gettags.php");

            if (response == null) return;

            _allTags = JsonConvert.DeserializeObject<TagGroup>(response);
        }

        //******************************************************************************

        //-------------------- ActivateDeactivateWallpaper -------------------------

        public async Task<bool> ActivateDeactivateWallpaper(int WallpaperID, int ActiveNumber)
        {
            string url = "http://wallpapers.example/php/wallpapers_w10/activatedeactivate.php?wallpaperid=" + WallpaperID + "&activenumber=" + ActiveNumber ;

            var httpClient = new HttpClient();
            string responseText;

            try
            {
                // Request and null-reference errors give false; other exceptions reach the caller.
                responseText = await httpClient.GetStringAsync(url);
            }
            catch (System.Net.Http.HttpRequestException ex)
            {
                return false;
            }
            catch (System.NullReferenceException ex)
            {
                return false;
            }


            if (responseText == "ok")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //******************************************************************************

        public IEnumerable<WallpaperTag> GetMatchingTags(string query)
        {

            // IndexOf above -1 means the query occurs anywhere; the query "sun" matches "Sunset"
            // and "Beach sun".
            var matchingTags = Alltags.Tags.Where(c => c.Tag.IndexOf(query, StringComparison.OrdinalIgnoreCase) > -1)
                               .OrderByDescending(c => c.Tag.StartsWith(query, StringComparison.OrdinalIgnoreCase));

            // Evaluation is deferred, so the filter runs when the caller enumerates and uses the
            // tags at that moment.
            return matchingTags;
        }

        /// <summary>
        /// Set by callers; this class never reads it.
        /// </summary>
        public string CurrentLoadedTag { get; set; }

        //******************************************************************************

        private WallpaperGroup _searchWallpapers = new WallpaperGroup();
        public WallpaperGroup SearchWallpapers { get { return _searchWallpapers; } }

        /// <summary>
        /// Searches by text; the group is reset first, so a failed request leaves empty results
        /// instead of the previous search.
        /// </summary>
        public async Task GetSearchWallpapers(string queryString)
        {
            _searchWallpapers = new WallpaperGroup();
            // The query is escaped because it is free user text.
            var response = await Common.GetJsonAsync("http://wallpapers.example/php/wallpapers_w10/getwallpaperbysearch.php?platform=android&searchstring=" + Uri.EscapeDataString(queryString));

            if (response == null) return;

            _searchWallpapers = JsonConvert.DeserializeObject<WallpaperGroup>(response);

            // A reply without a Wallpapers array gives an empty collection so later loops can
            // iterate it.
            if (_searchWallpapers.Wallpapers == null)
            {
                _searchWallpapers.Wallpapers = new ObservableCollection<WallpaperData> { };
            }

            //favorites
            if (FavoriteWallpapers.Wallpapers.Count == 0)
            {
                GetFavoriteWallpapers();
            }

            if (FavoriteWallpapers.Wallpapers.Count == 0) return;

            foreach (var item in _searchWallpapers.Wallpapers)
            {
                foreach (var fav in FavoriteWallpapers.Wallpapers)
                {
                    if (item.Id == fav.Id)
                    {
                        item.IsInFavorite = true;
                    }
                }
            }
        }

        //******************************************************************************

        private WallpaperGroup _colorWallpapers = new WallpaperGroup();
        public WallpaperGroup ColorWallpapers { get { return _colorWallpapers; } }

        /// <summary>
        /// Loads wallpapers for a palette color, resetting first so a failed request shows no
        /// results.
        /// </summary>
        public async Task GetColorWallpapers(string PaletteColor)
        {
            _colorWallpapers = new WallpaperGroup();
            // The color value is appended without escaping.
            var response = await Common.GetJsonAsync("http://wallpapers.example/php/wallpapers_w10/getwallpaperbycolor.php?platform=android&palettecolor="+PaletteColor);

            if (response == null) return;

            _colorWallpapers = JsonConvert.DeserializeObject<WallpaperGroup>(response);

            // Same null guard as the search results.
            if (_colorWallpapers.Wallpapers == null)
            {
                _colorWallpapers.Wallpapers = new ObservableCollection<WallpaperData> { };
            }

            //favorites
            if (FavoriteWallpapers.Wallpapers.Count == 0)
            {
                GetFavoriteWallpapers();
            }

            if (FavoriteWallpapers.Wallpapers.Count == 0) return;

            foreach (var item in _colorWallpapers.Wallpapers)
            {
                foreach (var fav in FavoriteWallpapers.Wallpapers)
                {
                    if (item.Id == fav.Id)
                    {
                        item.IsInFavorite = true;
                    }
                }
            }
        }




        //--------------------------------------------------------------------------------------------------------------
        // UTILITY VARIABLES
        //--------------------------------------------------------------------------------------------------------------




        //-------------------------------------------
        //SET CURRENT WALLPAPER FOR SET AND FOLDER

        public WallpaperData SelectedForFolder { get; set; }
        /// <summary>
        /// The following selection properties are plain state that other code sets and reads;
        /// nothing in this class uses them.
        /// </summary>
        public WallpaperColor SelectedColor { get; set; }
        public WallpaperGroup SelectedForSlideShow { get; set; }
        public WallpaperCategory SelectedCatForSlideShow { get; set; }

        //-------------------------------------------
        //-------------------------------------------


        public WallpaperData SelectedForSet { get; set; }

        //-----------------------------
        //GET FILE NAME FROM URL

        private string GetFileName(string photoUrl)
        {
            string[] filenameSplit = photoUrl.Split('/');
            return filenameSplit[filenameSplit.Count() - 1];
        }

        //-----------------------------
        //SELECT RANDOM WALLPAPER
        private WallpaperData SelectRandomWallpaper(WallpaperGroup SelectedGroup)
        {
            // A new Random is created on every call.
            Random mRandom = new Random();
            // The upper bound is exclusive, so a count of 3 gives 0, 1 or 2; an empty group gives
            // 0 and the indexer on the next line throws.
            var RandomNumber = mRandom.Next(0, SelectedGroup.Wallpapers.Count);
            WallpaperData data = SelectedGroup.Wallpapers[RandomNumber];
            return data;
        }

    }
}
