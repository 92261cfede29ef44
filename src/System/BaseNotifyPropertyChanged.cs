/*
 * Base implementation of INotifyPropertyChanged that raises PropertyChanged by name, taken either
 * from a string or from a property lambda.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;

namespace System
{
    public class BaseNotifyPropertyChanged : INotifyPropertyChanged
    {
        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        protected virtual void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // The lambda body must be a plain member access such as () => Name. Any other body
            // makes the cast null and throws.
            string propertyName = (propertyExpression.Body as MemberExpression).Member.Name;
            this.OnPropertyChanged(propertyName);
        }
        public virtual event PropertyChangedEventHandler PropertyChanged;
    }
}
