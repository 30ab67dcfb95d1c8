/*
 * Raises a property-changed notification for a member picked out by a lambda such as () => Total.
 * RaisePropertyChanged pulls the member's name out of the expression tree and hands it to
 * BindableObject.OnPropertyChanged.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Xamarin.Forms;

namespace NorvoNo.ViewModels.Base
{
    public class ExtendedBindableObject : BindableObject
    {
        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var name = GetMemberInfo(property).Name;
            OnPropertyChanged(name);
        }
        private MemberInfo GetMemberInfo(Expression expression)
        {
            MemberExpression memberExpression;

            var lambdaExpression = (LambdaExpression)expression;

            // When a value-type member is read through a lambda returning object, the body is a
            // Convert node, and its operand holds the member.
            if (lambdaExpression.Body is UnaryExpression)
            {
                var unaryExpression = (UnaryExpression)lambdaExpression.Body;

                memberExpression = (MemberExpression)unaryExpression.Operand;
            }
            else
                memberExpression = (MemberExpression)lambdaExpression.Body;

            return memberExpression.Member;
        }
    }
}
