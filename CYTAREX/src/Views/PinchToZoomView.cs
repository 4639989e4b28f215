namespace CYTAREX.Views
{
    using System;
    using Xamarin.Forms;

    /// <summary>
    /// Zooms its Content with a pinch. The scale never drops below 1, the content moves so that
    /// the pinched point stays put, and it is kept inside the view.
    /// </summary>
    public class PinchToZoomView : ContentView
    {
        public PinchToZoomView()
        {
            var pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinchGesture);
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (e.Status == GestureStatus.Started)
            {
                // Scaling from the top left corner lets the translation alone place the content.
                Content.AnchorX = 0;
                Content.AnchorY = 0;
            }
            else if (e.Status == GestureStatus.Running)
            {
                double scale = Math.Max(1, Content.Scale * e.Scale);
                Content.TranslationX = Move(e.ScaleOrigin.X * Width, Content.TranslationX, scale, Width, Content.Width);
                Content.TranslationY = Move(e.ScaleOrigin.Y * Height, Content.TranslationY, scale, Height, Content.Height);
                Content.Scale = scale;
            }
        }

        /// <summary>
        /// The translation that keeps the content point under the pinch at origin after the
        /// scale changes, clamped so that the scaled content still covers the view.
        /// </summary>
        double Move(double origin, double translation, double scale, double size, double contentSize)
        {
            double pinned = origin - (origin - translation) / Content.Scale * scale;
            return Math.Min(0, Math.Max(size - contentSize * scale, pinned));
        }
    }
}
