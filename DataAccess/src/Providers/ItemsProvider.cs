/*
 * Builds paged, sorted and filtered SubSonic SELECT queries over the table of an active-record
 * type and returns either one page of rows or the total row count. FetchRange and FetchCount run
 * the same pipeline: PrepareQuery starts the select and adds ordering, AttachFilterCondition adds
 * one condition per grid filter value, and AttachMinusItems excludes listed Ids. Because the page
 * and the count share this pipeline, the total agrees with the rows that paging walks through.
 * Each condition helper uses Where when the query has no constraints yet and And otherwise, so the
 * helpers work in any order. The pre-filtered subclass puts its own search expression first in the
 * same chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using ControlLibrary.DataGridExtensions.DataGridFilters.CollectionFilters;
using ControlLibrary.DataGridExtensions.DataGridFilters.Filters;
using ControlLibrary.DataGridExtensions.DataGridFilters.Filters.DateTimeFilter;
using ControlLibrary.DataGridExtensions.DataGridFilters.Filters.EnumFilter;
using ControlLibrary.DataGridExtensions.DataGridFilters.Filters.RangeFilter;
using ControlLibrary.DataGridExtensions.DataGridFilters.Filters.TextFilter;
using DataAccess.Entities;
using SubSonic.DataProviders;
using SubSonic.Extensions;
using SubSonic.Query;
using Constraint = SubSonic.Query.Constraint;
using SubSonic.Repository;
using SubSonic.Schema;
using Utilities.DataVirtualization;
using Utilities.Helpers;

namespace DataAccess.Providers
{
    public class ItemsProvider<T> : IItemsProvider<T>, IBasicItemsProvider,
                                    IBasicSortableItemsProvider, IMinusItemsProvider,
                                    IFilteredItemsProvider, INotifyPropertyChanged
        where T : class, IActiveRecord, new()
    {
        #region Implementation of INotifyPropertyChanged

        // Fields
        private PropertyChangedEventHandler propertyChanged;

        // Events
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized makes add and remove lock on the instance, so concurrent subscriptions
            // do not lose handlers while the delegate is being combined.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { propertyChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { propertyChanged -= value; }
        }

        #endregion

        /// <summary>
        /// Each provider instance gets its own database provider, and every query started by
        /// PrepareQuery runs against it.
        /// </summary>
        internal IDataProvider provider = new MethodicConstructorDB().Provider;
        private string untypedSortField;
        private ListSortDirection? sortDirection;
        /// <summary>
        /// Ids of rows to leave out of every result; the element type also allows null entries.
        /// </summary>
        private List<long?> minusItems;
        private IEnumerable<BasicFilterValue> filterData;

        public ItemsProvider()
        {
            // Starts with an empty list so AttachMinusItems adds nothing until Ids are added; the
            // setter may still replace it with null, which AttachMinusItems also skips.
            MinusItems = new List<long?>();
        }

        /// <summary>
        /// Collection of Id's items, that should be ignored in query for items
        /// </summary>
        public List<long?> MinusItems
        {
            get { return minusItems; }
            set { minusItems = value; }
        }

        #region Implementation of ISortableItemsProvider

        // Properties

        /// <summary>
        /// Defines direction of sorting.
        /// </summary>
        public ListSortDirection? SortDirection
        {
            get { return sortDirection; }
            set { sortDirection = value; }
        }

        #endregion

        /// <summary>
        /// Можно переопределить, если нужны дополнительные учлвия поиска. Например, не только выбранная кафедра,
        /// но и подкафедры
        /// </summary>
        public Expression<Func<T, Boolean>> SearchExpression { get; set; }

        /// <summary>
        /// Подготавливает запрос на выборку данных
        /// </summary>
        protected SqlQuery PrepareQuery()
        {
            // The query starts with no constraints, and the later helpers rely on that to choose
            // Where for the first condition.
            SqlQuery query = new Select(provider).From<T>();
            //Пользователь задал параметр сортировки
            if (UntypedSortField != null)
            {
                // The built expression serves only to check that the name resolves to a property
                // of T; the ordering itself uses the raw name string.
                Expression<Func<T, Object>> propertyExpression =
                    ExpressionHelper.BuildPropertyExpression<T, Object>(UntypedSortField);

                // A name that does not resolve leaves the query unordered instead of sending that
                // name to the database.
                if (propertyExpression != null)
                {
                    // A null SortDirection matches neither branch, so a sort field alone adds no
                    // ordering. For example, field "Name" with Descending gives ORDER BY Name
                    // DESC.
                    if (SortDirection == ListSortDirection.Ascending)
                        query = query.OrderAsc(UntypedSortField);
                    if (SortDirection == ListSortDirection.Descending)
                        query = query.OrderDesc(UntypedSortField);
                }
            }
            return query;
        }

        /// <summary>
        /// Добавляет в запрос условия фильтров списков
        /// </summary>
        protected SqlQuery AttachFilterCondition(SqlQuery query)
        {
            // A null filter collection means no filtering; each value appends one condition to the
            // query returned for the previous one.
            if (FilterData != null)
                foreach (var calendarFiltersData in FilterData)
                    query = AddFilterConstraint(query, calendarFiltersData);
            return query;
        }

        /// <summary>
        /// Добавляет к запросу условие фильтрации по одному определенному фильтру
        /// </summary>
        /// <param name="query"> Изначальный запрос </param>
        /// <param name="filterValue"> Значение одного фильтра </param>
        /// <returns> запрос с добавленным в него условием </returns>
        private static SqlQuery AddFilterConstraint(SqlQuery query, BasicFilterValue filterValue)
        {
            // Dispatch goes by runtime filter type in this fixed order. A null value fails every
            // is test and then throws when GetType is called for the message.
            if (filterValue is EnumFilterValue)
                return AddEnumFilterConstraint(query, (EnumFilterValue) filterValue);
            if (filterValue is RangeFilterValue)
                return AddRangeFilterConstraint(query, (RangeFilterValue) filterValue);
            if (filterValue is TextFilterValue)
                return AddTextFilterConstraint(query, (TextFilterValue)filterValue);
            if (filterValue is DateTimeFilterValue)
                return AddDateTimeFilterConstraint(query, (DateTimeFilterValue) filterValue);
            throw new Exception("Неизвестный тип фильтра: " + filterValue.GetType().FullName);
        }

        /// <summary>
        /// Добавляет фильтрацию по перечислениям
        /// </summary>
        /// <param name="query"> Запрос </param>
        /// <param name="filterValue"> Значение фильтра </param>
        /// <returns> Запрос, дополненный условиями фильтрации </returns>
        private static SqlQuery AddEnumFilterConstraint(SqlQuery query, EnumFilterValue filterValue)
        {
            // An enum filter with no selected items places no restriction rather than matching
            // nothing.
            if (filterValue.Items.Count == 0)
                return query;

            if (filterValue.PropertyName != null)
            {
                string propertyName = filterValue.PropertyName;
                bool addedBracket = false;
                Constraint constraint;
                // When this is the first condition it is built by hand with an opening parenthesis
                // in its SQL fragment, and a closing constraint is appended after the loop. With
                // items 1 and 2 the result reads WHERE (Prop = 1 OR Prop = 2), so conditions
                // joined later with And cannot split the OR group.
                if (query.Constraints.Count == 0)
                {
                    constraint = new Constraint(ConstraintType.Where, propertyName, propertyName, "(" + propertyName, query);
                    addedBracket = true;
                }
                else
                {
                    constraint = query.AndExpression(propertyName);
                }
                // The first item consumes the prepared constraint and clears it; each further item
                // is joined with Or. Every item is unboxed as int, so a boxed value of any other
                // type throws InvalidCastException.
                foreach (Object o in filterValue.Items)
                {
                    if (constraint != null)
                    {
                        query = constraint.IsEqualTo((int)o);
                        constraint = null;
                    }
                    else
                    {
                        query = query.Or(propertyName).IsEqualTo((int)o);
                    }
                }
                if (addedBracket)
                {
                    // Its Comparison is CloseParentheses, closing the group opened by the "("
                    // fragment above.
                    query.Constraints.Add(new Constraint(ConstraintType.Where, "##", "##", "##", query) { Comparison = Comparison.CloseParentheses });
                }
            }
            return query;
        }

        /// <summary>
        /// Добавляет фильтрацию по диапазону чисел
        /// </summary>
        /// <param name="query"> Запрос </param>
        /// <param name="filterValue"> Значение фильтра </param>
        /// <returns> Запрос, дополненный условиями фильтрации </returns>
        private static SqlQuery AddRangeFilterConstraint(SqlQuery query, RangeFilterValue filterValue)
        {
            // Both bounds null means the range is open on both sides, so the query is returned
            // unchanged.
            if (filterValue.MinValue == null && filterValue.MaxValue == null)
                return query;

            if (filterValue.PropertyName != null)
            {
                string propertyName = filterValue.PropertyName;
                // With only a minimum the bound is inclusive: MinValue 5 gives Prop >= 5.
                if (filterValue.MaxValue == null)
                {
                    if (query.Constraints.Count == 0)
                        return query.Where(propertyName).IsGreaterThanOrEqualTo(filterValue.MinValue);
                    return query.And(propertyName).IsGreaterThanOrEqualTo(filterValue.MinValue);
                }
                // With only a maximum: MaxValue 10 gives Prop <= 10.
                if (filterValue.MinValue == null)
                {
                    if (query.Constraints.Count == 0)
                        return query.Where(propertyName).IsLessThanOrEqualTo(filterValue.MaxValue);
                    return query.And(propertyName).IsLessThanOrEqualTo(filterValue.MaxValue);
                }
                // Both bounds give an inclusive range, Prop >= 5 AND Prop <= 10; if MinValue
                // exceeds MaxValue no row can match.
                if (query.Constraints.Count == 0)
                    return query.Where(propertyName).IsGreaterThanOrEqualTo(filterValue.MinValue).
                                And(propertyName).IsLessThanOrEqualTo(filterValue.MaxValue);
                return query.And(propertyName).IsGreaterThanOrEqualTo(filterValue.MinValue).
                    And(propertyName).IsLessThanOrEqualTo(filterValue.MaxValue);
            }
            return query;
        }

        /// <summary>
        /// Добавляет фильтрацию по тексту
        /// </summary>
        /// <param name="query"> Запрос </param>
        /// <param name="filterValue"> Значение фильтра </param>
        /// <returns> Запрос, дополненный условиями фильтрации </returns>
        private static SqlQuery AddTextFilterConstraint(SqlQuery query, TextFilterValue filterValue)
        {
            // A null text means the filter is inactive; an empty string is still applied.
            if (filterValue.Text == null)
                return query;

            if (filterValue.PropertyName != null)
            {
                string propertyName = filterValue.PropertyName;
                string filterText = filterValue.Text;
                // The mode decides where the % wildcard goes: "abc" becomes "abc%" for StartsWith,
                // "%abc" for EndsWith and "%abc%" for Contains. Any other mode keeps the text as
                // typed, so LIKE matches it exactly unless it holds its own wildcards.
                switch (filterValue.Mode)
                {
                    case TextFilterMode.StartsWith: filterText += "%";
                        break;
                    case TextFilterMode.EndsWith: filterText = "%" + filterText;
                        break;
                    case TextFilterMode.Contains: filterText = "%" + filterText + "%";
                        break;
                }
                // The same Where-or-And choice as in the other helpers lets this filter be the
                // first or a later condition.
                if (query.Constraints.Count == 0)
                    return query.Where(propertyName).Like(filterText);
                return query.And(propertyName).Like(filterText);
            }
            else return query;
        }

        /// <summary>
        /// Добавляет фильтрацию по диапазону дат
        /// </summary>
        /// <param name="query"> Запрос </param>
        /// <param name="filterValue"> Значение фильтра </param>
        /// <returns> Запрос, дополненный условиями фильтрации </returns>
        private static SqlQuery AddDateTimeFilterConstraint(SqlQuery query, DateTimeFilterValue filterValue)
        {
            // Date bounds follow the numeric range rules: both null leaves the query alone, and
            // one null gives a one-sided inclusive bound.
            if (filterValue.MinValue == null && filterValue.MaxValue == null)
                return query;

            if (filterValue.PropertyName != null)
            {
                string propertyName = filterValue.PropertyName;
                if (filterValue.MaxValue == null)
                {
                    if (query.Constraints.Count == 0)
                        return query.Where(propertyName).IsGreaterThanOrEqualTo(filterValue.MinValue);
                    return query.And(propertyName).IsGreaterThanOrEqualTo(filterValue.MinValue);
                }
                if (filterValue.MinValue == null)
                {
                    if (query.Constraints.Count == 0)
                        return query.Where(propertyName).IsLessThanOrEqualTo(filterValue.MaxValue);
                    return query.And(propertyName).IsLessThanOrEqualTo(filterValue.MaxValue);
                }

                // Both dates set give an inclusive range, so rows exactly on either boundary are
                // kept.
                if (query.Constraints.Count == 0)
                    return query.Where(propertyName).IsGreaterThanOrEqualTo(filterValue.MinValue).
                                And(propertyName).IsLessThanOrEqualTo(filterValue.MaxValue);

                return query.And(propertyName).IsGreaterThanOrEqualTo(filterValue.MinValue).
                    And(propertyName).IsLessThanOrEqualTo(filterValue.MaxValue);
            }
            else return query;
        }

        /// <summary>
        /// Добавляет в запрос условия нежелательных (исключаемых) элементов
        /// </summary>
        protected SqlQuery AttachMinusItems(SqlQuery query)
        {
            // Skipping a null or empty list avoids emitting an empty NOT IN list. The column name
            // "Id" is fixed, so T's table must have a column with that name.
            if (MinusItems != null && MinusItems.Count != 0)
            {
                if (query.Constraints.Count == 0)
                    query = query.Where("Id").NotIn(MinusItems);
                else
                    query = query.And("Id").NotIn(MinusItems);
            }
            return query;
        }

        /// <summary>
        /// Запрос данных с определенного индекса выборки.
        /// </summary>
        /// <param name="startIndex">Номер записи в выборке, с которой запрашиваются данные</param>
        /// <param name="count">Количество запрашиваемых данных.</param>
        /// <returns>Список данных</returns>
        public virtual IList<T> FetchRange(int startIndex, int count)
        {
            SqlQuery query = PrepareQuery();
            query = AttachFilterCondition(query);
            query = AttachMinusItems(query);

            // Paging is by page number, found with integer division: startIndex 40 and count 20
            // give page 3, which begins at row 40. A startIndex that is not a multiple of count
            // falls back to its page start, so 30 gives page 2 starting at row 20, and count 0
            // throws DivideByZeroException.
            return query.Paged(startIndex / count + 1, count).ExecuteTypedList<T>();
        }

        /// <summary>
        /// Выборка общего количества данных.
        /// </summary>
        /// <returns>Размер выборки.</returns>
        public virtual int FetchCount()
        {
            SqlQuery query = PrepareQuery();
            query = AttachFilterCondition(query);
            query = AttachMinusItems(query);

            // Runs the same three steps as FetchRange so the total agrees with the paged rows.
            return query.GetRecordCount();
        }

        /// <summary>
        /// Получает значение признака - содержится (или нет) заданный объект в базе данных
        /// </summary>
        /// <param name="item">Объект, который проверяется на наличие</param>
        /// <returns>Содержится (или нет) заданный объект в базе данных</returns>
        public bool Contains(T item)
        {
            // Null is reported as absent without touching the database.
            if (item == null)
            {
                return false;
            }

            // Runs against a newly created provider rather than the instance field and treats any
            // returned row as presence.
            return new Select(new MethodicConstructorDB().Provider).From<T>().
                Where<T>(o => o.Equals(item)).ExecuteSingle<T>() != null;
        }

        /// <summary>
        /// Возвращает репозиторий для сущностей данного типа
        /// </summary>
        internal static IRepository<T> GetRepo()
        {
            // Each call creates a new database context and repository; nothing is kept between
            // calls.
            MethodicConstructorDB constructorDBbase = new MethodicConstructorDB();
            IRepository<T> repo = new SubSonicRepository<T>(constructorDBbase);
            return repo;
        }

        /// <summary>
        /// Column name used for ordering in PrepareQuery; null means no ordering.
        /// </summary>
        public string UntypedSortField
        {
            get { return untypedSortField; }
            set { untypedSortField = value; }
        }

        #region Implementation of IFilteredItemsProvider<T>

        /// <summary>
        /// Значения фильтра.
        /// </summary>
        public IEnumerable<BasicFilterValue> FilterData
        {
            get { return filterData; }
            set { filterData = value; }
        }

        #endregion
    }

    /// <summary>
    /// Adds an optional fixed search expression that is applied before the grid filters and Id
    /// exclusions.
    /// </summary>
    public class ItemPreFilteredProvider<T> : ItemsProvider<T>
        where T : class, IActiveRecord, new()
    {
        public ItemPreFilteredProvider()
        {
        }

        public ItemPreFilteredProvider(Expression<Func<T, bool>> searchExpression)
        {
            // Sets this class's SearchExpression, which hides the base property; code holding the
            // object as ItemsProvider<T> sees the base one instead.
            SearchExpression = searchExpression;
        }

        /// <summary>
        /// Можно переопределить, если нужны дополнительные учлвия поиска. Например, не только выбранная кафедра,
        /// но и подкафедры
        /// </summary>
        public new Expression<Func<T, Boolean>> SearchExpression { get; set; }

        /// <summary>
        /// Выборка общего количества данных.
        /// </summary>
        /// <returns>Размер выборки.</returns>
        public override int FetchCount()
        {
            // Without a search expression the count is exactly the base count.
            if (SearchExpression == null)
            {
                return base.FetchCount();
            }
            SqlQuery query = PrepareQuery();
            // The search expression becomes the first constraint, since PrepareQuery adds none, so
            // the filter and exclusion helpers then attach with And.
            query = query.Where(SearchExpression);
            query = AttachFilterCondition(query);
            query = AttachMinusItems(query);
            return query.GetRecordCount();
        }

        /// <summary>
        /// Запрос данных, удовлетворяющих условию поиска.
        /// </summary>
        /// <returns>Список данных</returns>
        public override IList<T> FetchRange(int startIndex, int count)
        {
            // Mirrors FetchCount so the page and the total use the same conditions, with the same
            // page arithmetic as the base method.
            if (SearchExpression == null)
            {
                return base.FetchRange(startIndex, count);
            }
            SqlQuery query = PrepareQuery();
            query = query.Where(SearchExpression);
            query = AttachFilterCondition(query);
            query = AttachMinusItems(query);
            return query.Paged(startIndex / count + 1, count).ExecuteTypedList<T>();
        }
    }
}
