/*
 * Raises property-change notifications for a view model so that bindings reread its values.
 */
using Protect.DesktopUI.ViewModels;
using ReactiveUI;
using System.Reflection;

namespace Protect.DesktopUI.Extensions
{
    public static class ViewModelExtensions
    {
        public static void RaiseAllProperties(this ViewModelBase viewModelBase, Type viewModelType)
        {
            // The property list comes from the type that is passed in, not from the instance's
            // runtime type. Inherited public instance properties are included.
            foreach (PropertyInfo propertyInfo in viewModelType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                viewModelBase.RaisePropertyChanged(propertyInfo.Name);
            }
        }
    }
}
