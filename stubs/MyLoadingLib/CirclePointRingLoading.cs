// Stand-in for MyLoadingLib.CirclePointRingLoading: a ring of points that turns while a run goes on.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace MyLoadingLib
{
    public class CirclePointRingLoading : UserControl
    {
        public CirclePointRingLoading()
        {
            var canvas = new Canvas { Width = 24, Height = 24, RenderTransformOrigin = new Point(0.5, 0.5) };
            for (int i = 0; i < 8; i++)
            {
                double angle = i * Math.PI / 4;
                var dot = new Ellipse { Width = 4, Height = 4, Fill = Brushes.SteelBlue, Opacity = 0.3 + i * 0.09 };
                Canvas.SetLeft(dot, 10 + 9 * Math.Cos(angle));
                Canvas.SetTop(dot, 10 + 9 * Math.Sin(angle));
                canvas.Children.Add(dot);
            }
            var rotate = new RotateTransform();
            canvas.RenderTransform = rotate;
            rotate.BeginAnimation(RotateTransform.AngleProperty,
                new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever });
            Content = canvas;
        }
    }
}
