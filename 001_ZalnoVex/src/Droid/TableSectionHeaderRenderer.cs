/*
 * Renders each TextCell on Android through the standard text cell renderer. A cell whose text is
 * null or empty is collapsed into a hidden, childless view with zero minimum height and padding.
 */
using System;
using Android.Content;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportCell(typeof(TextCell), typeof(ZalnoVex.Droid.TableSectionHeaderRenderer))]
namespace ZalnoVex.Droid
{
    public class TableSectionHeaderRenderer : TextCellRenderer
    {
        protected override void OnCellPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnCellPropertyChanged(sender, args);
            Console.WriteLine("OnCellPropertyChanged");
        }

        protected override global::Android.Views.View GetCellCore(Cell item, global::Android.Views.View convertView, ViewGroup parent, Context context)
        {

            // A collapsed header has lost its children, so it is not reused for another header.
            var androidCell = base.GetCellCore(item, convertView?.Visibility == ViewStates.Gone ? null : convertView, parent, context) as ViewGroup;
            // The result is null when the base view is not a ViewGroup, and that null is returned.
            if (androidCell == null)
            {
                return null;
            }

            TextCell textCell = item as TextCell;

            // Null or empty text is the signal to collapse: the view is marked Gone and all of its
            // children are removed.
            if (string.IsNullOrEmpty(textCell.Text))
            {
                androidCell.Visibility = ViewStates.Gone;

                // Children are removed from index 0 until none remain, because the count drops
                // after each removal.
                while (androidCell.ChildCount > 0)
                {
                    androidCell.RemoveViewAt(0);
                }

                // The minimum height and padding are zeroed as well, so the collapsed row takes no
                // space.
                androidCell.SetMinimumHeight(0);
                androidCell.SetPadding(0, 0, 0, 0);
            }

            return androidCell;
        }
    }
}
