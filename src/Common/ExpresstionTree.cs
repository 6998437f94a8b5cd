using System;
using System.Linq.Expressions;

namespace Designer.Common
{
    class ExpresstionTree
    {
        /// <summary>
        /// Get the name of the property by using lambda expression
        /// プロパティ名を取得する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lambda"></param>
        /// <returns></returns>
        public static string GetPropertyName<T>(Expression<Func<T>> lambda)
        {
            string propertyName = "";
            MemberExpression me = lambda.Body as MemberExpression;
            if (me != null)
            {
                propertyName = me.Member.Name;
            }
            return propertyName;
        }
    }
}
