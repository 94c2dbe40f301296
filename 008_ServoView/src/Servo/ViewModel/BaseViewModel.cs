/*
 * Supplies INotifyPropertyChanged for the view models, with three ways to raise a change: by
 * caller member name, by an explicit sender and name, or by a lambda that names a property. The
 * lambda form resolves the name through GetPropertyName and then goes through the name-based
 * overload.
 */
using CommunityToolkit.Mvvm.Input;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace Servo.ViewModel
{
    public abstract class BaseViewModel:INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Inside a property setter the compiler fills in that property's name.
        /// </summary>
        public virtual void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The event is raised on this object but reports the given sender.
        /// </summary>
        public virtual void RaisePropertyChanged( object sender, string propertyName)
        {
            this.PropertyChanged?.Invoke(sender, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Skips the expression walk entirely when nobody listens.
        /// </summary>
        public virtual void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            if (this.PropertyChanged != null)
            {
                string propertyName = BaseViewModel.GetPropertyName<T>(propertyExpression);

                if (!string.IsNullOrEmpty(propertyName))
                {
                    this.RaisePropertyChanged(propertyName);
                }
            }
        }

  
        /// <summary>
        /// For () =&gt; Name this returns "Name"; a lambda whose body is a field access or a method
        /// call throws ArgumentException.
        /// </summary>
        protected static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            MemberExpression memberExpression = propertyExpression.Body as MemberExpression;

            if (memberExpression == null)
            {
                throw new ArgumentException("Invalid argument", "propertyExpression");
            }

            PropertyInfo propertyInfo = memberExpression.Member as PropertyInfo;

            if (propertyInfo == null)
            {
                throw new ArgumentException("Argument is not a property", "propertyExpression");
            }

            return propertyInfo.Name;
        }
    }
}
