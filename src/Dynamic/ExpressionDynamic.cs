/*
 * Turns a QueryDefinition into a LINQ expression tree over any IQueryable, runs it through that
 * queryable's own provider, and returns one page of rows with the total count. ExecuteQuery drives
 * the work. It folds every filter option through CreateExpression into one boolean body for a
 * single Where call. It then chains every sort option through SetExpression on top of that call,
 * so sorting applies to the filtered sequence. All lambdas share the one ParameterExpression named
 * "source", and both helpers strip a dotted prefix from option.Field in place, changing the
 * caller's QueryValues.
 */
using Galsavel.Sinapsis.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace Galsavel.Sinapsis.Data.SqlServer.Dynamic
{
    public sealed class ExpressionDynamic
    {
        /// <summary>
        /// Counts the filtered, sorted query first and then fetches one page, so the provider runs
        /// two queries. With no definition it uses page 1 with five rows. For example, Page 3 and
        /// PageSize 10 give Skip(20).Take(10), which is rows 21 to 30 of Total.
        /// </summary>
        public QueryReturns<T> ExecuteQuery<T>(QueryDefinition definition, IQueryable<T> queryable)
        {
            try
            {
                var pe = Expression.Parameter(typeof(T), "source");
                Expression expression = null;
                MethodCallExpression methodCall = null;
                bool sortOrFilter = false;

                if (definition != null && definition.QueryData.Count > 0)
                {
                    sortOrFilter = true;
                    foreach (var option in definition.QueryData)
                    {
                        // Each option receives the condition built so far and returns the new one,
                        // so options combine left to right. For options A, B (Or) and C (And) the
                        // body is (A Or B) And C. The first option's own Option is not used for
                        // combining.
                        expression = CreateExpression<T>(option, ref pe, expression);
                    }

                    // Queryable.Where is found by name with T as its type argument; its source is
                    // the queryable's current expression, so anything already composed on it is
                    // kept.
                    methodCall = Expression.Call(
                        typeof(Queryable),
                        "Where",
                        new[] { typeof(T) },
                        queryable.Expression,
                        Expression.Lambda<Func<T, bool>>(expression, pe));
                }

                if (definition != null && definition.SortData.Count > 0)
                {
                    sortOrFilter = true;
                    foreach (var option in definition.SortData)
                    {
                        // Each sort wraps the previous call; options after the first emit ThenBy,
                        // so the first one in the list is the primary order.
                        methodCall = SetExpression<T>(option, ref pe, methodCall, queryable.Expression);
                    }
                }

                IQueryable<T> query = null;
                // sortOrFilter stays false when both lists are empty, so the unchanged expression
                // is wrapped again and only paging applies.
                if (definition == null || !sortOrFilter)
                {
                    query = queryable.Provider.CreateQuery<T>(queryable.Expression);
                }
                else
                {
                    query = queryable.Provider.CreateQuery<T>(methodCall);
                }

                var total = query.Count();

                int page = definition != null ? definition.Page : 1;

                var result = new QueryReturns<T>()
                {
                    Total = total,
                    Data = query.Skip((page - 1) * (definition != null ? definition.PageSize : 5))
                    .Take(definition != null ? definition.PageSize : 5)
                    .ToList()
                };

                return result;
            }
            catch (Exception ex)
            {
                // Any failure while building or running the query, such as an unknown property
                // name or an unparsable value, surfaces as an ApplicationException that carries
                // the original exception.
                throw new ApplicationException("Error as try execute query with entity", ex);
            }
        }

        /// <summary>
        /// Wraps me in one OrderBy, OrderByDescending, ThenBy or ThenByDescending call keyed on
        /// option.Field; when no Where or sort came before, it wraps the bare source expression ex
        /// instead. The ThenBy forms are chosen only when me is already a sort, since they need an
        /// ordered source; a Where call counts as unsorted. Queryable's two generic arguments are T
        /// and the property's type.
        /// </summary>
        private MethodCallExpression SetExpression<T>(QueryValues option, ref ParameterExpression pe, MethodCallExpression me, Expression ex)
        {
            string metodo = string.Empty;

            string namePropertyNested = string.Empty;

            // For a dotted field such as "Category.CategoryName", everything up to and including
            // the first dot is dropped, leaving "CategoryName", which is then looked up on T
            // itself.
            if (option.Field.Contains("."))
            {
                int position = option.Field.IndexOf(".");
                namePropertyNested = option.Field.Remove(0, position + 1);
                option.Field = namePropertyNested;
            }

            bool sorted = me != null && (me.Method.Name.StartsWith("OrderBy") || me.Method.Name.StartsWith("ThenBy"));
            // An Option other than Asc or Desc leaves metodo empty, and Expression.Call then finds
            // no method by that name.
            switch (option.Option)
            {
                case QueryOptions.Asc:
                    metodo = sorted ? "ThenBy" : "OrderBy";
                    break;
                case QueryOptions.Desc:
                    metodo = sorted ? "ThenByDescending" : "OrderByDescending";
                    break;
            }
            var accessExpre = Expression.Property(pe, option.Field);
            var methodCall = Expression.Call(
                        typeof(Queryable),
                        metodo,
                        new[] { typeof(T), accessExpre.Type },
                        (me == null ? ex : me),
                        Expression.Lambda(accessExpre, pe));

            return methodCall;
        }

        /// <summary>
        /// Builds one condition for option and merges it into e. The property's type picks the
        /// test: nullable DateTime and bool values are parsed and compared for equality, strings
        /// become a contains-style LIKE, and any other type is converted from invariant text and
        /// compared.
        /// </summary>
        private Expression CreateExpression<T>(QueryValues option, ref ParameterExpression pe, Expression e)
        {
            string namePropertyNested = string.Empty;

            if (option.Field.Contains("."))
            {
                int position = option.Field.IndexOf(".");
                namePropertyNested = option.Field.Remove(0, position + 1);
                option.Field = namePropertyNested;
            }
            else
            {
                namePropertyNested = option.Field;
            }

            Type objType = typeof(T);
            // GetProperty with only a name is case-sensitive, so the remaining field text must
            // match the property name exactly.
            PropertyInfo property = objType.GetProperty(namePropertyNested);

            Expression methodExp = null;

            if (property.PropertyType == typeof(DateTime?))
            {
                var left = Expression.Property(pe, option.Field);
                // DateTime.Parse reads the text with the current culture, and Equal compares the
                // full value, time included. The constant is converted to DateTime? so both sides
                // have the same type.
                var con = Expression.Constant(DateTime.Parse(option.Value));
                methodExp = Expression.Equal(left, Expression.Convert(con, left.Type));
            }

            if (property.PropertyType == typeof(bool))
            {
                var left = Expression.Property(pe, option.Field);
                // bool.Parse accepts "true" or "false" in any letter case.
                var con = Expression.Constant(bool.Parse(option.Value));
                methodExp = Expression.Equal(left, Expression.Convert(con, left.Type));
            }

            if (property.PropertyType == typeof(string))
            {
                // Wrapping the value in % lets it match anywhere in the column; for example, "abc"
                // becomes "%abc%". Any % or _ inside the value keeps its LIKE meaning, and
                // SqlMethods.Like has meaning only when LINQ to SQL translates it.
                ConstantExpression right = Expression.Constant("%" + option.Value + "%");
                MethodInfo method = typeof(System.Data.Linq.SqlClient.SqlMethods).GetMethod("Like", new Type[] { typeof(string), typeof(string) });

                methodExp = Expression.Call(
                    null,
                    method,
                    Expression.MakeMemberAccess(pe, property),
                    right);
            }

            // A property of any other type, such as an int or a Guid, must equal the value.
            if (methodExp == null)
            {
                var left = Expression.Property(pe, option.Field);
                // The type's converter reads the text culture-invariantly, for example "42" for an
                // int. Convert makes the boxed constant match nullable property types.
                var con = Expression.Constant(TypeDescriptor.GetConverter(left.Type).ConvertFromInvariantString(option.Value));
                methodExp = Expression.Equal(left, Expression.Convert(con, left.Type));
            }

            // NotExist, or a first filter with nothing to combine with, replaces the condition
            // built so far with this one.
            if (e == null || option.Option == QueryOptions.NotExist)
            {
                return methodExp;
            }

            // Any other Option value leaves e as it was and drops this option's condition.
            switch (option.Option)
            {
                case QueryOptions.Or:
                    e = Expression.Or(e, methodExp);
                    break;
                case QueryOptions.And:
                    e = Expression.And(e, methodExp);
                    break;
            }

            return e;
        }
    }
}
