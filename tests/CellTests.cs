/*
 * Builds the app's custom view cells on the shared device's thread and reads back the Label texts
 * and Image files they show. Made starts the device and constructs the cell there. Texts walks the
 * cell's view tree in descendant order, so the expected arrays follow the order of the labels in
 * the layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xunit;
using ZalnoVex;
using AndroidDevice = Android.Device;

namespace Tests
{
    public class CellTests
    {
        private static List<string> Texts(Cell cell)
        {
            // The cast expects every tested cell to be a ViewCell; Descendants yields the labels
            // in tree order.
            return AndroidDevice.Run(() => ((ViewCell)cell).View.Descendants().OfType<Label>().Select(l => l.Text).ToList());
        }

        private static T Made<T>(Func<T> make)
        {
            InProcessDevice.StartApp();
            return AndroidDevice.Run(make);
        }

        [Fact]
        public void TheDateCellShowsItsTitleAndTheDateInDutch()
        {
            var cell = Made(() => new GALSARENDatePickerWithTitleCell { Title = "Birthday", Date = new DateTime(2026, 3, 5) });

            // The date is written with the Dutch month name, so 5 March 2026 becomes "5 maart
            // 2026".
            Assert.Equal(new[] { "Birthday", "5 maart 2026" }, Texts(cell));
        }

        [Fact]
        public void TheDescriptionCellMarksARequiredTitle()
        {
            var cell = Made(() => new GALSARENDescriptionWithImageViewCell { Title = "Place", IsRequired = true, Subtitle = "Utrecht" });
            var marked = Texts(cell);
            // IsRequired is cleared after the first read, which shows the marker is removed on
            // change and not only set at creation.
            AndroidDevice.Run(() => cell.IsRequired = false);

            Assert.Equal(new[] { "Place *", "Utrecht" }, marked);
            Assert.Equal("Place", Texts(cell)[0]);
        }

        [Fact]
        public void TheImageCellShowsItsImagesAndMarksARequiredTitle()
        {
            // The binding context is an anonymous object whose Image2 is empty, and nothing
            // supplies a third image.
            var cell = Made(() => new GALSARENSelectImageViewCell { IsRequired = true, Title = "Photos", BindingContext = new { Image1 = "photo.png", Image2 = "" } });
            var images = AndroidDevice.Run(() => cell.View.Descendants().OfType<Image>().Select(i => (i.Source as FileImageSource)?.File).ToList());

            Assert.Equal("Photos *", Texts(cell)[0]);
            // There are three Image views: the bound file, then null for the empty Image2 and for
            // the third, whose Source is null or not a FileImageSource.
            Assert.Equal(new[] { "photo.png", null, null }, images);
        }

        [Fact]
        public void TheSliderCellShowsAWholeNumber()
        {
            var cell = Made(() => new GALSARENSliderViewCell { Title = "Rounds", Value = 3.6 });

            // A value of 3.6 shows as "4", so the value is rounded to a whole number, not
            // truncated.
            Assert.Equal(new[] { "Rounds", "4" }, Texts(cell));
        }
    }
}
