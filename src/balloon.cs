using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace QuasaNor
{
    /// <summary>
    /// Shows a hint balloon beside an element, fading it out and then removing it.
    /// </summary>
    internal class balloon
    {
        // show a pretty flashing balloon for any element in the app
        internal void flash(UIElement uieByElement)
        {
            // No balloon appears while a file is loading.
            if (App.fileLoading == true) { return; }
            // visual elements declare
            System.Windows.Point firstTimeOffset = new System.Windows.Point();
            // Places the balloon 75 units to the right of the element.
            firstTimeOffset.X = 75;
            firstTimeOffset.Y = 0;
          
            // Get the adorner layer from the uieByElement
            var adornerLayer = AdornerLayer.GetAdornerLayer(uieByElement);

            // Without an adorner layer there is nothing to show.
            if (adornerLayer == null) { return; }
            
            // Remove any balloon already shown on this element
            FadeAnimationCompleted(uieByElement);

            // Create an instance of the DoubleAnimation.  This animation will be used to drive the fading process.
            System.Windows.Media.Animation.DoubleAnimation fade = new System.Windows.Media.Animation.DoubleAnimation();
            // BackEase with EaseIn dips the opposite way first, so opacity rises slightly above 1
            // before it falls.
            System.Windows.Media.Animation.BackEase ease = new System.Windows.Media.Animation.BackEase();
            adornerBalloon balloonAdorner = new adornerBalloon(uieByElement, " << First time user ? Open the sample file to explore this software", firstTimeOffset);
            adornerLayer.Add(balloonAdorner);

            // The fade lasts 9 seconds, after which the balloon is removed.
            var durationInSeconds = 9;

            // Animate the object from 100% to 0% of its opaque Opacity
            fade.From = 1;
            fade.To = 0;
            ease.EasingMode = System.Windows.Media.Animation.EasingMode.EaseIn;
            fade.EasingFunction = ease;
            fade.Duration = new Duration(TimeSpan.FromSeconds(durationInSeconds));
            // Removal is tied to the end of the fade, so the balloon stays until fully faded.
            fade.Completed += (s, _) => FadeAnimationCompleted(uieByElement);

            // Begin the animation.
            adornerLayer.BeginAnimation(UIElement.OpacityProperty, fade);


        }

        // when the fading is done, remove all the adorners that fade with it
        private void FadeAnimationCompleted(UIElement uieByElement)
        {
            // Get the adorner layer from the uieByElement.
            var adornerLayer = AdornerLayer.GetAdornerLayer(uieByElement);

            // Without an adorner layer there is nothing to remove.
            if (adornerLayer == null) { return; }

            // Get a list of Adorners for a UIElement.
            var adorners = adornerLayer.GetAdorners(uieByElement);

            // If one or more adorners were returned, remove them from the AdornerLayer.
            if (adorners != null)
                foreach (var adorner in adorners)
                    adornerLayer.Remove(adorner);

        }
    }
}
