/*
 * Builds the fixed list of entries for the navigation menu. Each entry carries a display label, an
 * EnLabel and a drawable resource id. The list has nine entries, created once in the constructor.
 * The first is labelled Header and reuses the logo drawable also used by Home.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WallpaperStudio10.ViewModels
{
    public class NavLinkSource
    {
        #region Properties

        private ObservableCollection<NavLink> _navlinks;

        /// <summary>
        /// Read-only property: the same collection instance is returned for the life of the object,
        /// although callers can still add or remove items in it.
        /// </summary>
        public ObservableCollection<NavLink> NavLinks
        {
            get
            {
                return _navlinks;
            }
        }
        #endregion

        #region Constructor

        public NavLinkSource()
        {
            //List of all possible navlinks

            ObservableCollection<NavLink> _navlinks = new ObservableCollection<NavLink>
            {
                new NavLink(){Label="Header", EnLabel="Header", Symbol= Resource.Drawable.LOGO},
                new NavLink(){Label="Home", EnLabel="Home", Symbol= Resource.Drawable.LOGO},
                new NavLink(){Label="Categories", EnLabel="Categories", Symbol= Resource.Drawable.filter},
                new NavLink(){Label="Top Publishers", EnLabel="Top Publishers", Symbol= Resource.Drawable.star},
                new NavLink(){Label="Favorites", EnLabel="Favorites", Symbol=Resource.Drawable.Favorites},
                new NavLink(){Label="Folders", EnLabel="Folders", Symbol= Resource.Drawable.Folders},
                new NavLink(){Label="History", EnLabel="History", Symbol= Resource.Drawable.calendar},
                new NavLink(){Label="Account", EnLabel="Account", Symbol= Resource.Drawable.Account},
                new NavLink(){Label="Settings", EnLabel="Settings", Symbol= Resource.Drawable.Settings},
            };
            // The local variable above shadows the field. This assignment is what stores the list;
            // without it NavLinks would return null.
            this._navlinks = _navlinks;
        }

        #endregion

    }

    /// <summary>
    /// Navigation link model
    /// </summary>

    public class NavLink
    {
        public string Label { get; set; }

        /// <summary>
        /// Holds a resource id from Resource.Drawable, not an image.
        /// </summary>
        public int Symbol { get; set; }

        public string EnLabel { get; set; }
    }
}
