/*
 * Shows one child view of a Canvas at a time, picking it from the View string by child index, Tag
 * or Name, and animates each switch as the old view sliding out while the new one slides in. A
 * change to View, or the panel loading, runs UpdateView. UpdateView shows the first match at once
 * and sends later changes through ShowContent, which turns the attached PositionX/PositionY
 * values, or the child indices, into a Direction. ShowContent then starts SlideOut and SlideIn
 * together. The four offsets shrink the area that children are sized to and also place the clip
 * rectangle, so views sliding past the inner edges are cut off. _currentSlide is the shared state:
 * Show sets it, and Hide refuses to collapse it, so a view that becomes current again before its
 * slide-out ends stays visible.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using CytaLin.Commons.Enumerations;
using CytaLin.Commons.Interfaces;

namespace PritaNix.Controls.Panels
{
    /// <summary>
    /// Children are expected to be FrameworkElements, because the lookups, the layout pass and the
    /// mask code all cast every child to that type.
    /// </summary>
    public class SlideInPanel : Canvas
    {
        /// <summary>
        /// When true and index matching is off, View is compared with each child's Tag.ToString()
        /// instead of its Name.
        /// </summary>
        public static readonly DependencyProperty TagBasedControlMatchingProperty = DependencyProperty.Register("TagBasedControlMatching",
                                                                                                       typeof(bool),
                                                                                                       typeof(SlideInPanel),
                                                                                                       new PropertyMetadata(false));

        /// <summary>
        /// Takes precedence over tag and name matching, and View is then parsed as a child index.
        /// Turning it on also switches AutoPositionChildren on through
        /// OnIndexBasedControlMatchingChanged.
        /// </summary>
        public static readonly DependencyProperty IndexBasedControlMatchingProperty = DependencyProperty.Register("IndexBasedControlMatching",
                                                                                                          typeof(bool),
                                                                                                          typeof(SlideInPanel),
                                                                                                          new PropertyMetadata(false, OnIndexBasedControlMatchingChanged));

        /// <summary>
        /// When on, and the four attached positions of the outgoing and incoming views add up to
        /// zero, ShowContent uses their child indices as both X and Y positions.
        /// </summary>
        public static readonly DependencyProperty AutoPositionChildrenProperty = DependencyProperty.Register("AutoPositionChildren",
                                                                                                       typeof(bool),
                                                                                                       typeof(SlideInPanel),
                                                                                                       new PropertyMetadata(false));

        /// <summary>
        /// Decides which axis wins when a switch changes both the X and the Y position; the default
        /// of true gives vertical slides.
        /// </summary>
        public static readonly DependencyProperty HasYDirectionPriorityProperty = DependencyProperty.Register("HasYDirectionPriority",
                                                                                                       typeof(bool),
                                                                                                       typeof(SlideInPanel),
                                                                                                       new PropertyMetadata(true));

        /// <summary>
        /// Receives the error written when View matches no child; when null, the panel writes
        /// nothing.
        /// </summary>
        public static readonly DependencyProperty LoggerProperty = DependencyProperty.Register("Logger", typeof(ICytaLin), typeof(SlideInPanel), new PropertyMetadata(null));

        /// <summary>
        /// Key of the view to show, read according to the matching mode; every change runs
        /// UpdateView.
        /// </summary>
        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register("View",
                                                                                             typeof(string),
                                                                                             typeof(SlideInPanel),
                                                                                             new UIPropertyMetadata(null, OnViewPropertyChanged));

        /// <summary>
        /// Slide duration in milliseconds, used for both the outgoing and the incoming animation.
        /// </summary>
        public static readonly DependencyProperty SlideTimeProperty = DependencyProperty.Register("SlideTime", typeof(int), typeof(SlideInPanel), new PropertyMetadata(400));


        /// <summary>
        /// Attached logical X coordinate of a child; ShowContent picks the horizontal direction
        /// from the sign of the current value minus the target value. A negative value on either
        /// view leaves this axis out.
        /// </summary>
        public static readonly DependencyProperty PositionXProperty = DependencyProperty.RegisterAttached("PositionXProperty", typeof(int), typeof(SlideInPanel));

        /// <summary>
        /// Vertical counterpart of PositionX; a negative value on either view leaves the vertical
        /// axis out.
        /// </summary>
        public static readonly DependencyProperty PositionYProperty = DependencyProperty.RegisterAttached("PositionYProperty", typeof(int), typeof(SlideInPanel));


        /// <summary>
        /// Last clip rectangle applied, so UpdateMask replaces Clip only when the rectangle really
        /// changes.
        /// </summary>
        private Rect _maskRect;
        /// <summary>
        /// Child now on screen; null until the first view is resolved.
        /// </summary>
        private UIElement _currentSlide;
        /// <summary>
        /// Margins in layout units that shrink the content area on each side; they size the
        /// children and place the clip rectangle.
        /// </summary>
        private double _leftOffset;
        private double _rightOffset;
        private double _topOffset;
        private double _bottomOffset;

        public bool TagBasedControlMatching
        {
            get => (bool)GetValue(TagBasedControlMatchingProperty);
            set => SetValue(TagBasedControlMatchingProperty, value);
        }

        public bool IndexBasedControlMatching
        {
            get => (bool)GetValue(IndexBasedControlMatchingProperty);
            set => SetValue(IndexBasedControlMatchingProperty, value);
        }

        public bool AutoPositionChildren
        {
            get => (bool)GetValue(AutoPositionChildrenProperty);
            set => SetValue(AutoPositionChildrenProperty, value);
        }

        public bool HasYDirectionPriority
        {
            get => (bool)GetValue(HasYDirectionPriorityProperty);
            set => SetValue(HasYDirectionPriorityProperty, value);
        }

        public int SlideTime
        {
            get => (int)GetValue(SlideTimeProperty);
            set => SetValue(SlideTimeProperty, value);
        }

        public ICytaLin Logger
        {
            get => (ICytaLin)GetValue(LoggerProperty);
            set => SetValue(LoggerProperty, value);
        }

        /// <summary>
        /// Like the other three offsets, setting it refreshes the clip at once, but children are
        /// resized only on the next layout pass, because no layout invalidation is requested here.
        /// </summary>
        public double LeftOffset
        {
            get => _leftOffset;
            set
            {
                _leftOffset = value;
                UpdateMask(ActualWidth, ActualHeight);
            }
        }


        public double RightOffset
        {
            get => _rightOffset;
            set
            {
                _rightOffset = value;
                UpdateMask(ActualWidth, ActualHeight);
            }
        }

        public double TopOffset
        {
            get => _topOffset;
            set
            {
                _topOffset = value;
                UpdateMask(ActualWidth, ActualHeight);
            }
        }

        public double BottomOffset
        {
            get => _bottomOffset;
            set
            {
                _bottomOffset = value;
                UpdateMask(ActualWidth, ActualHeight);
            }
        }

        public string View
        {
            get => (string)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }


        /// <summary>
        /// One SineEase instance shared by every animation the panel builds.
        /// </summary>
        public IEasingFunction EasingFunction { get; } = new SineEase();

        /// <summary>
        /// Stretch alignment lets the panel fill its container, and the Loaded hook resolves View
        /// again once the panel is loaded.
        /// </summary>
        public SlideInPanel()
        {
            VerticalAlignment = VerticalAlignment.Stretch;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            Loaded += OnLoaded;
        }

        public static void SetPositionX(UIElement element, int value)
        {
            element.SetValue(PositionXProperty, value);
        }

        public static int GetPositionX(UIElement element)
        {
            return (int)element.GetValue(PositionXProperty);
        }

        public static void SetPositionY(UIElement element, int value)
        {
            element.SetValue(PositionYProperty, value);
        }

        public static int GetPositionY(UIElement element)
        {
            return (int)element.GetValue(PositionYProperty);
        }


        /// <summary>
        /// Expects a current slide: its positions are read first, and UpdateView calls this only
        /// once one exists. Neither animation is awaited, so the outgoing and incoming views move
        /// at the same time.
        /// </summary>
        public async void ShowContent(UIElement element)
        {
            var fromX = (int?)_currentSlide.GetValue(PositionXProperty);
            var fromY = (int?)_currentSlide.GetValue(PositionYProperty);
            var toX = (int?)element.GetValue(PositionXProperty);
            var toY = (int?)element.GetValue(PositionYProperty);

            // With int? arithmetic a missing value makes the sum null, which does not equal zero.
            // For example, leaving child 2 for child 0 gives fromX = fromY = 2 and toX = toY = 0.
            // An element not in Children gets index -1, which disables both axes and ends in the
            // exception below.
            if (AutoPositionChildren && fromX + fromY + toX + toY == 0)
            {
                int? fromIdx = Children.IndexOf(_currentSlide);
                fromX = fromIdx;
                fromY = fromIdx;

                var toIdx = Children.IndexOf(element);
                toX = toIdx;
                toY = toIdx;
            }

            if (!fromX.HasValue || !toX.HasValue)
                throw new MissingFieldException(PositionXProperty.Name);

            if (!fromY.HasValue || !toY.HasValue)
                throw new MissingFieldException(PositionYProperty.Name);

            // A negative position on either side drops that axis; otherwise the delta is from
            // minus to, so the example above gives 2 on both axes.
            var directionX = fromX < 0 || toX < 0 ? null : fromX - toX as int?;
            var directionY = fromY < 0 || toY < 0 ? null : fromY - toY as int?;

            // Views with equal positions on every usable axis are rejected here, so GetDirection
            // receives at least one non-zero delta.
            if ((!directionX.HasValue || directionX == 0) && (!directionY.HasValue || directionY == 0))
                throw new NotImplementedException("No support for sliding in no direction");

            var direction = GetDirection(directionX, directionY);
            if (direction == null) return;

            SlideOut(_currentSlide, direction.Value, SlideTime);
            SlideIn(element, direction.Value, SlideTime);
        }
        
        
        /// <summary>
        /// Canvas's own measure runs first, then every child is measured again against the space
        /// left inside the offsets. Infinite available space stays infinite after the subtraction,
        /// and the size from the base measure is returned unchanged.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            var size = base.MeasureOverride(availableSize);

            var offsetWidth = Math.Max(0, availableSize.Width - LeftOffset - RightOffset);
            var offsetHeight = Math.Max(0, availableSize.Height - TopOffset - BottomOffset);
            var offsetSize = new Size(offsetWidth, offsetHeight);

            foreach (UIElement child in InternalChildren)
            {
                child.Measure(offsetSize);
            }

            return size;
        }

        /// <summary>
        /// Canvas places each child at its Canvas.Left/Top, then every child is forced to the inner
        /// size. Example: an 800x600 arrangement with offsets Left 20, Right 30, Top 10 and Bottom
        /// 40 gives children of 750x550 and a clip of (20, 10, 750, 550).
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            var size = base.ArrangeOverride(finalSize);

            var offsetWidth = Math.Max(0, size.Width - LeftOffset - RightOffset);
            var offsetHeight = Math.Max(0, size.Height - TopOffset - BottomOffset);
            var offsetSize = new Size(offsetWidth, offsetHeight);

            foreach (FrameworkElement child in InternalChildren)
            {
                child.Width = offsetSize.Width;
                child.Height = offsetSize.Height;
            }

            UpdateMask(finalSize.Width, finalSize.Height);
            return size;
        }

        /// <summary>
        /// Each newly added child starts collapsed and is parked at double.MaxValue on both axes,
        /// outside the visible area until SlideIn gives it real coordinates. Only additions are
        /// handled here.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            if (!(visualAdded is UIElement uiElement)) return;

            Hide(uiElement);
            uiElement.SetValue(Canvas.LeftProperty, double.MaxValue);
            uiElement.SetValue(Canvas.TopProperty, double.MaxValue);
        }

        /// <summary>
        /// Only the switch to true is passed on; turning index matching off leaves
        /// AutoPositionChildren as it is.
        /// </summary>
        private static void OnIndexBasedControlMatchingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue.Equals(true))
            {
                ((SlideInPanel)d).AutoPositionChildren = true;
            }
        }

        /// <summary>
        /// Throws a plain Exception if the callback is raised on anything other than a
        /// SlideInPanel.
        /// </summary>
        private static void OnViewPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (!(dependencyObject is SlideInPanel slidePanel)) throw new Exception();
            if (dependencyPropertyChangedEventArgs.Property == ViewProperty)
            {
                slidePanel.UpdateView();
            }
        }
        
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            UpdateView();
        }
        
        /// <summary>
        /// Matching priority is index, then tag, then name. The first resolved view appears at once
        /// at its resting place through a zero-length Top slide; later ones go through ShowContent.
        /// </summary>
        private void UpdateView()
        {
            var uiElement = IndexBasedControlMatching
                                ? FindChildByIndex(View)
                                : TagBasedControlMatching
                                    ? FindChildByTag(View)
                                    : FindChildByName(View);

            // Also returns when no child matches and nothing is shown yet, since both are null. So
            // the error is logged only when a current view exists and the new View does not
            // resolve, and the current view then stays.
            if (Equals(uiElement, _currentSlide)) return;

            if (uiElement != null)
            {
                if (_currentSlide == null) SlideIn(uiElement, Direction.Top, 0);
                else ShowContent(uiElement);
            }
            else
            {
                DebugOrLog(Logger, $"SlideInPanel show view: {View}- does not have a uielement attached", CytaLinLevel.Error);
            }
        }

        /// <summary>
        /// Does nothing without a logger; Trace and Unknown are written at Info level.
        /// </summary>
        private void DebugOrLog(ICytaLin logger, string message, CytaLinLevel loglevel)
        {
            if (logger == null) return;

            switch (loglevel)
            {
                case CytaLinLevel.Debug:
                    logger.Debug(message);
                    break;
                case CytaLinLevel.Info:
                    logger.Info(message);
                    break;
                case CytaLinLevel.Warn:
                    logger.Warn(message);
                    break;
                case CytaLinLevel.Error:
                    logger.Error(message);
                    break;
                case CytaLinLevel.Fatal:
                    logger.Fatal(message);
                    break;
                case CytaLinLevel.Unknown:
                case CytaLinLevel.Trace:
                    logger.Info(message);
                    break;
            }
        }

        /// <summary>
        /// Returns null for a non-numeric View, for an index outside 0 to Count-1, and for a child
        /// that is not a FrameworkElement.
        /// </summary>
        private FrameworkElement FindChildByIndex(string view)
        {
            FrameworkElement uiElement = null;
            
            if (int.TryParse(view, out var i) && i >= 0 && i < Children.Count) 
                uiElement = Children[i] as FrameworkElement;

            return uiElement;
        }

        /// <summary>
        /// Blank names match nothing. Otherwise the first child whose Tag text equals name wins,
        /// and a child with a null Tag never matches.
        /// </summary>
        private FrameworkElement FindChildByTag(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return null;
            
            return Children.Cast<FrameworkElement>().FirstOrDefault(child => child.Tag?.ToString() == name);
        }

        /// <summary>
        /// When names repeat, the first child with an equal Name wins.
        /// </summary>
        private FrameworkElement FindChildByName(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return null;

            return Children.Cast<FrameworkElement>().FirstOrDefault(child => child.Name == name);
        }

        /// <summary>
        /// Skips the update while no child is Visible, which covers an empty panel and the time
        /// before the first view is shown. The clip hides whatever part of a sliding child lies
        /// outside the offset area.
        /// </summary>
        private void UpdateMask(double width, double height)
        {
            if (InternalChildren.Cast<FrameworkElement>().All(child => child.Visibility != Visibility.Visible)) return;

            var widthWithOffset = Math.Max(0, width - LeftOffset - RightOffset);
            var heightWithOffset = Math.Max(0, height - TopOffset - BottomOffset);
            var rect = new Rect(LeftOffset, TopOffset, widthWithOffset, heightWithOffset);
            if (Equals(rect, _maskRect)) return;

            _maskRect = rect;
            Clip = new RectangleGeometry(_maskRect);
        }

        /// <summary>
        /// A positive delta means the target has the smaller position. Example: moving from (0, 1)
        /// to (1, 0) gives X = -1 and Y = 1, so this returns Top with Y priority and Left without
        /// it.
        /// </summary>
        private Direction? GetDirection(int? directionX, int? directionY)
        {
            if (HasYDirectionPriority)
            {
                if (directionY != null && directionY != 0)
                {
                    return directionY > 0 ? Direction.Top : Direction.Bottom;
                }

                if (directionX != null && directionX != 0)
                {
                    return directionX > 0 ? Direction.Right : Direction.Left;
                }
            }
            else
            {
                if (directionX != null && directionX != 0)
                {
                    return directionX > 0 ? Direction.Right : Direction.Left;
                }

                if (directionY != null && directionY != 0)
                {
                    return directionY > 0 ? Direction.Top : Direction.Bottom;
                }
            }

            return null;
        }


        /// <summary>
        /// Moves the outgoing view from its resting offset to just past the opposite edge, and
        /// AnimateAsync collapses it when done. Example for Top with ActualHeight 600, TopOffset 10
        /// and BottomOffset 40: Top animates from 10 to 640, beyond the clip's bottom edge at 560.
        /// </summary>
        private async Task SlideOut(UIElement element, Direction direction, int time)
        {
            var doubleAnimation = GetDoubleAnimation(time);
            switch (direction)
            {
                case Direction.Top:
                    doubleAnimation.From = TopOffset;
                    doubleAnimation.To = ActualHeight + BottomOffset;
                    await AnimateAsync(element, doubleAnimation, TopProperty, true);
                    break;
                case Direction.Left:
                    doubleAnimation.From = LeftOffset;
                    doubleAnimation.To = -ActualWidth - LeftOffset;
                    await AnimateAsync(element, doubleAnimation, LeftProperty, true);
                    break;
                case Direction.Bottom:
                    doubleAnimation.From = TopOffset;
                    doubleAnimation.To = -ActualHeight - TopOffset;
                    await AnimateAsync(element, doubleAnimation, TopProperty, true);
                    break;
                case Direction.Right:
                    doubleAnimation.From = LeftOffset;
                    doubleAnimation.To = ActualWidth + RightOffset;
                    await AnimateAsync(element, doubleAnimation, LeftProperty, true);
                    break;
                default:
                    throw new NotImplementedException("No GetStoryboard for " + direction);
            }
        }
        

        /// <summary>
        /// Top: the incoming view drops in from above while the old one leaves downward, and Bottom
        /// is the reverse. Left: the incoming view enters from the right moving left while the old
        /// one leaves to the left, and Right is the reverse.
        /// </summary>
        public enum Direction
        {
            Top,
            Left,
            Bottom,
            Right,
        }

        /// <summary>
        /// Returns a task that completes when the animation's Completed event fires. For a
        /// slide-out it also collapses the element at that point, unless it has become the current
        /// slide again.
        /// </summary>
        private Task AnimateAsync(UIElement element, DoubleAnimation doubleAnimation, DependencyProperty dependencyProperty, bool slideOut)
        {   // Create a TaskCompletionSource.
            var tcs = new TaskCompletionSource<bool>();

            doubleAnimation.Completed += (s, e) =>
            {
                if (slideOut)
                {
                    Hide(element);
                }
                tcs.SetResult(true);
            };

            // Clearing the animations on both axes removes any held end value from an earlier
            // slide. Without this, the base values set by SlideIn would be masked, and a view that
            // moved on the other axis could stay pinned off-screen. A view that slides out first
            // takes its held position as its base values, so it does not jump back to where its
            // slide-in started.
            if (slideOut)
            {
                element.SetValue(TopProperty, element.GetValue(TopProperty));
                element.SetValue(LeftProperty, element.GetValue(LeftProperty));
            }
            element.BeginAnimation(TopProperty, null);
            element.BeginAnimation(LeftProperty, null);
            // Only the given axis is animated; the other axis keeps the base value set before this
            // call.
            element.BeginAnimation(dependencyProperty, doubleAnimation);

            return tcs.Task;
        }
        
        /// <summary>
        /// Show runs first, so the element is visible and already counts as the current slide for
        /// the whole animation. This also stops a pending slide-out of the same element from
        /// collapsing it. The axis that is not animated is fixed at its offset.
        /// </summary>
        private async Task SlideIn(UIElement element, Direction direction, int time)
        {
            Show(element);

            var doubleAnimation = GetDoubleAnimation(time);
            switch (direction)
            {
                case Direction.Top:
                    element.SetValue(TopProperty, -ActualHeight - TopOffset);
                    element.SetValue(LeftProperty, LeftOffset);

                    doubleAnimation.From = -ActualHeight - TopOffset;
                    doubleAnimation.To = TopOffset;
                    
                    await AnimateAsync(element, doubleAnimation, TopProperty, false);
                    break;
                // Example with ActualWidth 800, LeftOffset 20 and RightOffset 30: Left starts at
                // 830, past the right edge, and animates to 20.
                case Direction.Left:
                    element.SetValue(TopProperty, TopOffset);
                    element.SetValue(LeftProperty, ActualWidth + RightOffset);

                    doubleAnimation.From = ActualWidth + RightOffset;
                    doubleAnimation.To = LeftOffset;
                    
                    await AnimateAsync(element, doubleAnimation, LeftProperty, false);
                    break;
                case Direction.Bottom:
                    element.SetValue(TopProperty, ActualHeight + BottomOffset);
                    element.SetValue(LeftProperty, LeftOffset);

                    doubleAnimation.From = ActualHeight + BottomOffset;
                    doubleAnimation.To = TopOffset;
                    
                    await AnimateAsync(element, doubleAnimation, TopProperty, false);
                    break;
                case Direction.Right:
                    element.SetValue(TopProperty, TopOffset);
                    element.SetValue(LeftProperty, -ActualWidth - LeftOffset);

                    doubleAnimation.From = -ActualWidth - LeftOffset;
                    doubleAnimation.To = LeftOffset;
                    
                    await AnimateAsync(element, doubleAnimation, LeftProperty, false);
                    break;
                default:
                    throw new NotImplementedException("No GetStoryboard for " + direction);
            }
        }

        /// <summary>
        /// Builds a fresh animation for each slide. time is in milliseconds, so the default
        /// SlideTime of 400 gives 0.4 s, and the 0 used for the first view makes it appear at once.
        /// </summary>
        private DoubleAnimation GetDoubleAnimation(int time)
               => new DoubleAnimation
                  {
                      EasingFunction = EasingFunction,

                      Duration = new Duration(new TimeSpan(0, 0, 0, 0, time))
                  };
       
        /// <summary>
        /// Makes the element visible and interactive and marks it as the current slide; null is
        /// ignored.
        /// </summary>
        private void Show(UIElement element)
        {
            if (element == null) return;

            element.IsHitTestVisible = true;
            element.Visibility = Visibility.Visible;
            element.IsEnabled = true;
            
            _currentSlide = element;
        }

        /// <summary>
        /// Collapses and disables an element, but never the current slide or null.
        /// </summary>
        private void Hide(UIElement element)
        {
            if (element == null || _currentSlide == element) return;

            element.IsHitTestVisible = false;
            element.Visibility = Visibility.Collapsed;
            element.IsEnabled = false;
        }
    }
}
