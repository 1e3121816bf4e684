/*
 * Holds one original and translated word pair stored as a SQLite row tied to a subject number, and
 * raises change notifications so a bound view can redraw its star when the favorite flag changes.
 */
using System.ComponentModel;

namespace ZalnoVex
{
    public class Word : INotifyPropertyChanged
    {
        private bool _isFavorite;

        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int Id { get; set; }
        [SQLite.NotNull]
        public int SubjectId { get; set; }
        [SQLite.NotNull]
        public string OriginalWord { get; set; }
        [SQLite.NotNull]
        public string TranslatedWord { get; set; }
        public bool IsFavorite
        {
            get { return _isFavorite; }
            set
            {
                _isFavorite = value;
                OnPropertyChanged(nameof(IsFavorite));
                // FavoriteImage is computed from the flag and has no setter of its own, so it is
                // announced here too, or a bound image would keep showing the old star.
                OnPropertyChanged(nameof(FavoriteImage));
            }
        }
        [SQLite.Ignore]
        public string FavoriteImage
        {
            get { return IsFavorite ? "star_filled" : "star_unfilled"; }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
