/*
 * Base class for one step of a multi-step flow: it holds change-notifying visibility, selection
 * and step-number state, and raises GoNext, Complete and GoBack events to whatever subscribed.
 * Each action has a bool property that gates it. The protected Can methods just return that
 * property, and their DependsOn attribute makes a bound command re-check them when the property
 * changes. Derived classes call GoNext, Complete or GoBack to fire the event with this object as
 * sender. Going back starts enabled; going next and completing start disabled until a derived
 * class sets them.
 */
using Avalonia.Metadata;
using ReactiveUI;
using System;

namespace Protect.DesktopUI.ViewModels.StepperViewModels
{
    public abstract class StepperViewModel: ViewModelBase, IStepperViewModel
    {
        private bool isVisible = true;

        public bool IsVisible { get => isVisible; set => this.RaiseAndSetIfChanged(ref isVisible, value); }

        private bool isSelected;

        public bool IsSelected { get => isSelected; set => this.RaiseAndSetIfChanged(ref isSelected, value); }

        private int step;

        public int Step { get => step; set => this.RaiseAndSetIfChanged(ref step, value); }

        #region GoNext

        /// <summary>
        /// Null while nobody subscribes; OnGoNext uses ?. so firing with no subscriber does
        /// nothing.
        /// </summary>
        public event EventHandler? GoNextEvent;

        private bool goNextButtonVisible = true;

        public bool GoNextButtonVisible { get => goNextButtonVisible; set => this.RaiseAndSetIfChanged(ref goNextButtonVisible, value); }

        private bool canGoNextField;        

        public bool CanGoNextProperty
        {
            get => canGoNextField;
            set => this.RaiseAndSetIfChanged(ref canGoNextField, value);
        }

        /// <summary>
        /// The string must match the property name exactly, or the command stops re-checking when
        /// the property changes.
        /// </summary>
        [DependsOn("CanGoNextProperty")]
        protected bool CanGoNext(object parameter)
        {
            return CanGoNextProperty;
        }

        protected void GoNext(EventArgs e)
        {
            OnGoNext(e);
        }

        private void OnGoNext(EventArgs e)
        {
            GoNextEvent?.Invoke(this, e);
        }

        #endregion GoNext

        #region Complete

        public event EventHandler? CompleteEvent;

        /// <summary>
        /// Starts hidden while GoNextButtonVisible starts shown, so a step shows Next rather than
        /// Complete unless a derived class swaps them.
        /// </summary>
        private bool completeButtonVisible;

        public bool CompleteButtonVisible { get => completeButtonVisible; set => this.RaiseAndSetIfChanged(ref completeButtonVisible, value); }

        private bool canCompleteField;

        public bool CanCompleteProperty
        {
            get => canCompleteField;
            set => this.RaiseAndSetIfChanged(ref canCompleteField, value);
        }

        [DependsOn("CanCompleteProperty")]
        protected bool CanComplete(object parameter)
        {
            return CanCompleteProperty;
        }

        protected void Complete(EventArgs e)
        {
            OnComplete(e);
        }

        private void OnComplete(EventArgs e)
        {
            CompleteEvent?.Invoke(this, e);
        }

        #endregion Complete

        #region GoBack

        public event EventHandler? GoBackEvent;

        /// <summary>
        /// Unlike the other two gates, going back is allowed from the start.
        /// </summary>
        private bool canGoBackField = true;

        public bool CanGoBackProperty
        {
            get => canGoBackField;
            set => this.RaiseAndSetIfChanged(ref canGoBackField, value);
        }

        [DependsOn("CanGoBackProperty")]
        protected bool CanGoBack(object parameter)
        {
            return CanGoBackProperty;
        }

        protected void GoBack(EventArgs e)
        {
            OnGoBack(e);
        }

        private void OnGoBack(EventArgs e)
        {
            GoBackEvent?.Invoke(this, e);
        }

        #endregion GoBack
    }
}
