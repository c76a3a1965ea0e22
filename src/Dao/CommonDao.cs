/*
 * Provides a generic data-access base that stores presentation entities T as ORM objects S through
 * an Entity Framework DbContext. Subclasses supply the table name, the property-to-column mapping,
 * the column list and the conversions in both directions. Reads build parameterized raw SQL from
 * the operator dictionaries of a QueryParam, run it with Database.SqlQuery<S> and convert each row
 * back with ToEntity. Writes go through DbSet<S> change tracking and end with one SaveChanges per
 * call. The DbContext is passed into every method, so the caller owns its lifetime and any wider
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using dordeDex.Common.Entity;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.SqlClient;
namespace dordeDex.Common.Dao
{
    /// <summary>
    /// T must implement ICommonEntity&lt;S&gt;; the base relies on T exposing an Id that is read as
    /// an int and, in Delete, also assigned, and on S being a reference type that the context maps
    /// with Set&lt;S&gt;().
    /// </summary>
    public abstract class CommonDao<T,S> where T:class, ICommonEntity<S> where S:class
    {
        /** 
         * 获取实体属性对应的表列名
         * */
        protected abstract string GetColumnName(string name);
       
        /** 
         * 获取实体所有的属性
         * */
        protected  abstract List<string> GetColumnNames();
        /** 
         * 将ORM层的持久化对象转换为表现层的实体
         * */
        protected abstract T ToEntity(S s);
        /** 
         * 将表现层的实体转换为ORM层的持久化对象
         * */
        protected abstract S ToOrm(T t);

        /** 
         * 获取数据库表名
         * */
        protected abstract string GetTableName();
        /** 
         * 根据各种条件查询数据对象
         * 相等查询
         * 模糊查询
         * 大于或等于
         * 小于或等于
         * 大于日期
         * 小于日期
         * 大于或等于日期
         * 小于或等于日期
         * 大于
         * 小于
         * 不等于
         * 排序
         * */

        public virtual List<T> QueryByParam(QueryParam param,DbContext dbModel)
        {
            // Each operator dictionary below falls back to an empty one when it is null or has no
            // entries, so its loop simply adds nothing; order instead falls back to Id DESC, so
            // the ORDER BY clause is never empty.
            List<T> res=new List<T>();
            //相等查询
            Dictionary<string, object> filter = param.Filter != null && param.Filter.Count > 0 ? param.Filter : new Dictionary<string, object>();
            //模糊查询
            Dictionary<string, object> search = param.Search != null && param.Search.Count > 0 ? param.Search : new Dictionary<string, object>();
            //dateTime小于或等于
            Dictionary<string, object> leqd = param.Leqd != null && param.Leqd.Count > 0 ? param.Leqd : new Dictionary<string, object>();
            //dateTime大于或等于
            Dictionary<string, object> geqd = param.Geqd != null && param.Geqd.Count > 0 ? param.Geqd : new Dictionary<string, object>();
            //小于日期
            Dictionary<string, object> ltd = param.Ltd != null && param.Ltd.Count > 0 ? param.Ltd : new Dictionary<string, object>();
            //大于日期
            Dictionary<string, object> gtd = param.Gtd != null && param.Gtd.Count > 0 ? param.Gtd : new Dictionary<string, object>();
            //小于或等于
            Dictionary<string, object> leq = param.Leq != null && param.Leq.Count > 0 ? param.Leq : new Dictionary<string, object>();
            //大于或等于
            Dictionary<string, object> geq = param.Geq != null && param.Geq.Count > 0 ? param.Geq : new Dictionary<string, object>();
            //小于
            Dictionary<string, object> lt = param.Lt != null && param.Lt.Count > 0 ? param.Lt : new Dictionary<string, object>();
            //大于
            Dictionary<string, object> gt = param.Gt != null && param.Gt.Count > 0 ? param.Gt : new Dictionary<string, object>();
            //不等于
            Dictionary<string, object> neq = param.Neq != null && param.Neq.Count > 0 ? param.Neq : new Dictionary<string, object>();
            //排序  
            Dictionary<string, object> order = param.Order != null && param.Order.Count > 0 ? param.Order : new Dictionary<string, object> { { "Id", "DESC" } };
            //参数化查询
            string strsql = String.Format("SELECT * FROM {0} WHERE 1=1",GetTableName());
            // Starting the WHERE with 1=1 lets every condition be appended the same way as " AND
            // ...". Each operator gives its parameters its own prefix, so one key used under two
            // operators, for example Age in both Geq and Leq, becomes @GEQ_Age and @LEQ_Age with
            // no name clash.
            List<SqlParameter> parameters = new List<SqlParameter>();
            //相等查询
            foreach (string key in filter.Keys)
            {
                // A null value is skipped, and value + "" turns any value into text so an empty
                // string is also skipped; an empty value therefore means "no condition", never
                // "column equals empty".
                if (filter[key] != null && !string.IsNullOrEmpty(filter[key] + ""))
                {
                    parameters.Add(new SqlParameter("@F_"+key, filter[key]));
                    // The key goes through GetColumnName to become the SQL column, while the
                    // parameter name keeps the key as given.
                    strsql += String.Format(" AND {0} = {1}", GetColumnName(key), "@F_"+key);
                }
            }
            //模糊查询
            foreach (string key in search.Keys)
            {
                if (search[key] != null && !string.IsNullOrEmpty(search[key] + ""))
                {
                    // The value is wrapped in % on both sides, so a search for "ab" matches any
                    // column value containing "ab" anywhere; % or _ inside the value are passed
                    // through and act as wildcards.
                    parameters.Add(new SqlParameter("@S_" + key, "%" + search[key] + "%"));
                    strsql += String.Format(" AND {0} LIKE {1}", GetColumnName(key), "@S_" + key);
                }
            }
            //dateTime小于或等于
            foreach (string key in leqd.Keys)
            {
                // The date operators build exactly the same comparisons as the plain ones below;
                // only the parameter prefix differs, which lets the same key appear in both
                // groups.
                if (leqd[key] != null && !string.IsNullOrEmpty(leqd[key] + ""))
                {
                    parameters.Add(new SqlParameter("@LEQD_" + key, leqd[key]));
                    strsql += String.Format(" AND {0} <= {1}", GetColumnName(key), "@LEQD_" + key);
                }
            }
            //dateTime大于或等于
            foreach (string key in geqd.Keys)
            {
                if (geqd[key] != null && !string.IsNullOrEmpty(geqd[key] + ""))
                {
                    parameters.Add(new SqlParameter("@GEQD_" + key, geqd[key]));
                    strsql += String.Format(" AND {0} >= {1}", GetColumnName(key), "@GEQD_" + key);
                }
            }
            //小于日期
            foreach (string key in ltd.Keys)
            {
                if (ltd[key] != null && !string.IsNullOrEmpty(ltd[key] + ""))
                {
                    parameters.Add(new SqlParameter("@LTD_" + key, ltd[key]));
                    strsql += String.Format(" AND {0} < {1}", GetColumnName(key), "@LTD_" + key);
                }
            }
            //大于日期
            foreach (string key in gtd.Keys)
            {
                if (gtd[key] != null && !string.IsNullOrEmpty(gtd[key] + ""))
                {
                    parameters.Add(new SqlParameter("@GTD_" + key, gtd[key]));
                    strsql += String.Format(" AND {0} > {1}", GetColumnName(key), "@GTD_" + key);
                }
            }
            //小于或等于
            foreach (string key in leq.Keys)
            {
                if (leq[key] != null && !string.IsNullOrEmpty(leq[key] + ""))
                {
                    parameters.Add(new SqlParameter("@LEQ_" + key, leq[key]));
                    strsql += String.Format(" AND {0} <= {1}", GetColumnName(key), "@LEQ_" + key);
                }
            }
            //大于或等于
            foreach (string key in geq.Keys)
            {
                if (geq[key] != null && !string.IsNullOrEmpty(geq[key] + ""))
                {
                    parameters.Add(new SqlParameter("@GEQ_" + key, geq[key]));
                    strsql += String.Format(" AND {0} >= {1}", GetColumnName(key), "@GEQ_" + key);
                }
            }
            //小于
                foreach (string key in lt.Keys)
                {
                    if (lt[key] != null && !string.IsNullOrEmpty(lt[key] + ""))
                    {
                        parameters.Add(new SqlParameter("@LT_" + key, lt[key]));
                        strsql += String.Format(" AND {0} < {1}", GetColumnName(key), "@LT_" + key);
                    }
                }
            //大于
               foreach (string key in gt.Keys)
               {
                   if (gt[key] != null && !string.IsNullOrEmpty(gt[key] + ""))
                   {
                       parameters.Add(new SqlParameter("@GT_" + key, gt[key]));
                       strsql += String.Format(" AND {0} > {1}", GetColumnName(key), "@GT_" + key);
                   }
               }
            //不等于
               foreach (string key in neq.Keys)
               {
                   if (neq[key] != null && !string.IsNullOrEmpty(neq[key] + ""))
                   {
                       parameters.Add(new SqlParameter("@NEQ_" + key, neq[key]));
                       strsql += String.Format(" AND {0} <> {1}", GetColumnName(key), "@NEQ_" + key);
                   }
               }
            //排序order
               strsql += " ORDER BY ";
               // Each order key adds "column DIRECTION," in dictionary enumeration order, so the
               // first key is the primary sort.
               foreach (string key in order.Keys)
               {
                   // Direction is case-insensitive and only "ASC" survives; an empty, null-text or
                   // unknown value such as "up" becomes DESC. Only these two words ever reach the
                   // SQL text.
                   string orderWay = string.IsNullOrEmpty(order[key] + "") ? "DESC" : order[key].ToString().ToUpper();
                   orderWay = orderWay == "ASC" ? "ASC" : "DESC";
                   parameters.Add(new SqlParameter("@O_" + key, order[key]));
                   strsql += String.Format("{0} {1},", GetColumnName(key), orderWay);
               }
             //去掉排序语句最后的","

                   if (strsql.EndsWith(","))
                   {
                       // Drops the comma left after the last order column; because order always
                       // has at least one key, ORDER BY is always followed by a column.
                       strsql = strsql.Substring(0,strsql.Length - 1) ;
                   }
            // Database.SqlQuery<S> fills S by matching result column names to S property names, so
            // SELECT * needs the table's columns to line up with S.
            List<S> strs = dbModel.Database.SqlQuery<S>(strsql, parameters.ToArray()).ToList();
            strs.ForEach(x => res.Add(ToEntity(x)));
            // When nothing matches, the result is an empty list, not null.
            return res;
        }

        /** 
         * 1、根据各种条件查询数据对象
         * 2、查询符合条件的数据总数
         * 3、分页条件确认当前的页数
         * 相等查询
         * 模糊查询
         * 大于或等于
         * 小于或等于
         * 大于日期
         * 小于日期
         * 大于或等于日期
         * 小于或等于日期
         * 大于
         * 小于
         * 不等于
         * 分页
         * 排序
         * */
        public virtual List<T> QueryByParam(QueryParam param, DbContext dbModel, out int totalNum, out int currentPage)
        {
            // The out values get defaults first: 0 rows and page 1.
            totalNum = 0;
            currentPage = 1;
            List<T> res = new List<T>();
            //相等查询
            Dictionary<string, object> filter = param.Filter != null && param.Filter.Count > 0 ? param.Filter : new Dictionary<string, object>();
            //模糊查询
            Dictionary<string, object> search = param.Search != null && param.Search.Count > 0 ? param.Search : new Dictionary<string, object>();
            //dateTime小于或等于
            Dictionary<string, object> leqd = param.Leqd != null && param.Leqd.Count > 0 ? param.Leqd : new Dictionary<string, object>();
            //dateTime大于或等于
            Dictionary<string, object> geqd = param.Geqd != null && param.Geqd.Count > 0 ? param.Geqd : new Dictionary<string, object>();
            //小于日期
            Dictionary<string, object> ltd = param.Ltd != null && param.Ltd.Count > 0 ? param.Ltd : new Dictionary<string, object>();
            //大于日期
            Dictionary<string, object> gtd = param.Gtd != null && param.Gtd.Count > 0 ? param.Gtd : new Dictionary<string, object>();
            //小于或等于
            Dictionary<string, object> leq = param.Leq != null && param.Leq.Count > 0 ? param.Leq : new Dictionary<string, object>();
            //大于或等于
            Dictionary<string, object> geq = param.Geq != null && param.Geq.Count > 0 ? param.Geq : new Dictionary<string, object>();
            //小于
            Dictionary<string, object> lt = param.Lt != null && param.Lt.Count > 0 ? param.Lt : new Dictionary<string, object>();
            //大于
            Dictionary<string, object> gt = param.Gt != null && param.Gt.Count > 0 ? param.Gt : new Dictionary<string, object>();
            //不等于
            Dictionary<string, object> neq = param.Neq != null && param.Neq.Count > 0 ? param.Neq : new Dictionary<string, object>();
            //分页
            int pageIndex = param.PageIndex < 1 ? 1 : param.PageIndex;
            // A page index below 1 becomes 1 and a page size below 1 becomes 5, so the division
            // further down never divides by zero.
            int pageSize = param.PageSize < 1 ? 5 : param.PageSize;
                    //排序  
            Dictionary<string, object> order = param.Order != null && param.Order.Count > 0 ? param.Order : new Dictionary<string, object> { { "Id", "DESC" } };
     
            //只统计符合条件的总数
            //参数化查询
            string strsql = String.Format("SELECT COUNT(*) FROM {0} WHERE 1=1",GetTableName());
            // Two statements are built in step: a COUNT(*) over the filters and a ROW_NUMBER page
            // query. Each needs its own parameter list, since a SqlParameter can belong to only
            // one command's collection.
            List<SqlParameter> parameters = new List<SqlParameter>();
            //排序order
            string orderStr = "";
               // The order clause is built before the conditions because it must sit inside
               // ROW_NUMBER() OVER at the head of the inner query, ahead of the WHERE conditions
               // appended later.
               foreach (string key in order.Keys)
               {
                   string orderWay = string.IsNullOrEmpty(order[key] + "") ? "DESC" : order[key].ToString().ToUpper();
                   orderWay = orderWay == "ASC" ? "ASC" : "DESC";
                   parameters.Add(new SqlParameter("@O_" + key, order[key]));
                   orderStr+= String.Format("{0} {1},", GetColumnName(key), orderWay);
               }
            //去掉排序语句最后的","

                   if (orderStr.EndsWith(","))
                   {
                       // Drops the comma left after the last order column; order always has at
                       // least one key, so OVER (ORDER BY ...) is never empty.
                       orderStr =orderStr.Substring(0,orderStr.Length - 1) ;
                   }
             //分页语句  
                   string breakStr = String.Format("SELECT * FROM (SELECT *, ROW_NUMBER() OVER (ORDER BY {0} ) AS ROWNUM from {1} where 1=1",orderStr, GetTableName());
                   // The inner query ends at "where 1=1" and stays open; the conditions are
                   // appended next, and the subquery is closed only after the row range is known.
                   List<SqlParameter> breakParameters = new List<SqlParameter>();

            //相等查询
            foreach (string key in filter.Keys)
            {
                // Every condition is appended to both SQL strings and, as a separate SqlParameter,
                // to both lists, so the count and the page always filter the same rows; any change
                // here has to be made to both.
                if (filter[key] != null && !string.IsNullOrEmpty(filter[key] + ""))
                {
                    parameters.Add(new SqlParameter("@F_"+key, filter[key]));
                    breakParameters.Add(new SqlParameter("@F_"+key, filter[key]));
                    strsql += String.Format(" AND {0} = {1}", GetColumnName(key), "@F_" + key);
                
                    breakStr += String.Format(" AND {0} = {1}", GetColumnName(key), "@F_" + key);
                }
            }
            //模糊查询
            foreach (string key in search.Keys)
            {
                if (search[key] != null && !string.IsNullOrEmpty(search[key] + ""))
                {
                    parameters.Add(new SqlParameter("@S_" + key, "%" + search[key] + "%"));
                    breakParameters.Add(new SqlParameter("@S_" + key, "%" + search[key] + "%"));
                    strsql += String.Format(" AND {0} LIKE {1}", GetColumnName(key), "@S_" + key);
                    breakStr += String.Format(" AND {0} LIKE {1}", GetColumnName(key), "@S_" + key);
                }
            }
            //dateTime小于或等于
            foreach (string key in leqd.Keys)
            {
                if (leqd[key] != null && !string.IsNullOrEmpty(leqd[key] + ""))
                {
                    parameters.Add(new SqlParameter("@LEQD_" + key, leqd[key]));
                    breakParameters.Add(new SqlParameter("@LEQD_" + key, leqd[key]));
                    strsql += String.Format(" AND {0} <= {1}", GetColumnName(key), "@LEQD_" + key);
                    breakStr += String.Format(" AND {0} <= {1}", GetColumnName(key), "@LEQD_" + key);
                }
            }
            //dateTime大于或等于
            foreach (string key in geqd.Keys)
            {
                if (geqd[key] != null && !string.IsNullOrEmpty(geqd[key] + ""))
                {
                    parameters.Add(new SqlParameter("@GEQD_" + key, geqd[key]));
                    breakParameters.Add(new SqlParameter("@GEQD_" + key, geqd[key]));
                    strsql += String.Format(" AND {0} >= {1}", GetColumnName(key), "@GEQD_" + key);
                    breakStr += String.Format(" AND {0} >= {1}", GetColumnName(key), "@GEQD_" + key);
                }
            }
            //小于日期
            foreach (string key in ltd.Keys)
            {
                if (ltd[key] != null && !string.IsNullOrEmpty(ltd[key] + ""))
                {
                    parameters.Add(new SqlParameter("@LTD_" + key, ltd[key]));
                    breakParameters.Add(new SqlParameter("@LTD_" + key, ltd[key]));
                    strsql += String.Format(" AND {0} < {1}", GetColumnName(key), "@LTD_" + key);
                    breakStr += String.Format(" AND {0} < {1}", GetColumnName(key), "@LTD_" + key);
                }
            }
            //大于日期
            foreach (string key in gtd.Keys)
            {
                if (gtd[key] != null && !string.IsNullOrEmpty(gtd[key] + ""))
                {
                    parameters.Add(new SqlParameter("@GTD_" + key, gtd[key]));
                    breakParameters.Add(new SqlParameter("@GTD_" + key, gtd[key]));
                    strsql += String.Format(" AND {0} > {1}", GetColumnName(key), "@GTD_" + key);
                    breakStr += String.Format(" AND {0} > {1}", GetColumnName(key), "@GTD_" + key);
                }
            }
            //小于或等于
            foreach (string key in leq.Keys)
            {
                if (leq[key] != null && !string.IsNullOrEmpty(leq[key] + ""))
                {
                    parameters.Add(new SqlParameter("@LEQ_" + key, leq[key]));
                    breakParameters.Add(new SqlParameter("@LEQ_" + key, leq[key]));
                    strsql += String.Format(" AND {0} <= {1}", GetColumnName(key), "@LEQ_" + key);
                    breakStr += String.Format(" AND {0} <= {1}", GetColumnName(key), "@LEQ_" + key);
                }
            }
            //大于或等于
            foreach (string key in geq.Keys)
            {
                if (geq[key] != null && !string.IsNullOrEmpty(geq[key] + ""))
                {
                    parameters.Add(new SqlParameter("@GEQ_" + key, geq[key]));
                    breakParameters.Add(new SqlParameter("@GEQ_" + key, geq[key]));
                    strsql += String.Format(" AND {0} >= {1}", GetColumnName(key), "@GEQ_" + key);
                    breakStr += String.Format(" AND {0} >= {1}", GetColumnName(key), "@GEQ_" + key);
                }
            }
            //小于
            foreach (string key in lt.Keys)
            {
                if (lt[key] != null && !string.IsNullOrEmpty(lt[key] + ""))
                {
                    parameters.Add(new SqlParameter("@LT_" + key, lt[key]));
                    breakParameters.Add(new SqlParameter("@LT_" + key, lt[key]));
                    strsql += String.Format(" AND {0} < {1}", GetColumnName(key), "@LT_" + key);
                    breakStr += String.Format(" AND {0} < {1}", GetColumnName(key), "@LT_" + key);
                }
            }
            //大于
            foreach (string key in gt.Keys)
            {
                if (gt[key] != null && !string.IsNullOrEmpty(gt[key] + ""))
                {
                    parameters.Add(new SqlParameter("@GT_" + key, gt[key]));
                    breakParameters.Add(new SqlParameter("@GT_" + key, gt[key]));
                    strsql += String.Format(" AND {0} > {1}", GetColumnName(key), "@GT_" + key);
                    breakStr += String.Format(" AND {0} > {1}", GetColumnName(key), "@GT_" + key);
                }
            }
            //不等于
            foreach (string key in neq.Keys)
            {
                if (neq[key] != null && !string.IsNullOrEmpty(neq[key] + ""))
                {
                    parameters.Add(new SqlParameter("@NEQ_" + key, neq[key]));
                    breakParameters.Add(new SqlParameter("@NEQ_" + key, neq[key]));
                    strsql += String.Format(" AND {0} <> {1}", GetColumnName(key), "@NEQ_" + key);
                    breakStr += String.Format(" AND {0} <> {1}", GetColumnName(key), "@NEQ_" + key);
                }
            }

            // COUNT(*) returns a single row, so the first element is the total number of matching
            // rows.
            totalNum = dbModel.Database.SqlQuery<int>(strsql, parameters.ToArray()).ToList()[0];
            // Rounds up: 23 rows at size 5 gives 23 / 5 = 4, remainder 3, so 5 pages.
            int totalPage = totalNum / pageSize;
            if (totalNum % pageSize > 0)
            {
                totalPage++;
            }
            // A requested page past the end is clamped to the last page, and Max raises it to 1
            // when there are no rows (totalPage 0). The caller gets the page actually used back
            // through currentPage.
            currentPage = pageIndex > totalPage ? totalPage : pageIndex;
            currentPage = Math.Max(currentPage, 1);
            // ROW_NUMBER starts at 1 and BETWEEN is inclusive: page 3 with size 5 gives rows 11 to
            // 15.
            breakParameters.Add(new SqlParameter("@PI_Start", (currentPage - 1) * pageSize + 1));
            breakParameters.Add(new SqlParameter("@PI_End", currentPage * pageSize));
            // Closes the subquery as t and keeps only the numbered rows of the chosen page.
            breakStr += String.Format(") t Where t.ROWNUM   between {0} and {1} ", "@PI_Start", "@PI_End");
            List<S> strs = dbModel.Database.SqlQuery<S>(breakStr, breakParameters.ToArray()).ToList();
            // Each row is converted with ToEntity; an empty page gives an empty list.
            strs.ForEach(x => res.Add(ToEntity(x)));
            return res;
        }
        /**
         * 批量对象保存
         * */
        public virtual int Save(List<T> ts,DbContext dbModel)
        {
            // A null list saves nothing and returns 0.
            if (ts == null)
            {
                return 0;
            }
            // Every item is added before one SaveChanges, so EF writes them as a single unit of
            // work. The return value is the input count, not a row count from the database.
            ts.ForEach(x => dbModel.Set<S>().Add(ToOrm(x)));
            dbModel.SaveChanges();
            return ts.Count;
        }
        /**
         * 单独对象保存
         * */

        public virtual int Save(T t, DbContext dbModel)
        {
            // The ORM instance is kept because SaveChanges writes the store-generated key back
            // into it; converting it with ToEntity then yields the new Id.
            S tOrm=ToOrm(t);
            dbModel.Set<S>().Add(tOrm);
            dbModel.SaveChanges();
            T tReal = ToEntity(tOrm);
            return tReal.Id;
        }
        
        /**
         * 单个数据对象更新
         * */

        public virtual int Update(T t,DbContext dbModel)
        {
            // A fresh ORM copy is attached as Unchanged, and each property from GetColumnNames is
            // marked modified, so the UPDATE writes those columns by key without loading the row.
            // Any such property left unset in t is written as its default value. GetColumnName
            // results must therefore be S property names.
            var entry = dbModel.Entry(ToOrm(t));  
            entry.State = EntityState.Unchanged;
            List<string> Columns = GetColumnNames();
            Columns.ForEach(x =>entry.Property(GetColumnName(x)).IsModified = true);
            dbModel.SaveChanges();
            // Returns the caller's Id unchanged, whether or not a row was updated.
            return t.Id;
        }
        /**
         * 批量数据对象更新
         * */
        public virtual int Update(List<T> ts, DbContext dbModel)
        {
            // Each item is attached and marked the same way as in the single update, and one
            // SaveChanges writes them all; the return value is the input count.
            foreach (T t in ts)
            {
                var entry = dbModel.Entry(ToOrm(t));
                entry.State = EntityState.Unchanged;
                List<string> Columns = GetColumnNames();
                Columns.ForEach(x => entry.Property(GetColumnName(x)).IsModified = true);
            }
            dbModel.SaveChanges();
            return ts.Count;
        }
        /**
         * 单独对象Id删除
         * */
        public virtual int Delete(int id, DbContext dbModel)
        {
            // Delegates to the list version and returns the given id.
            Delete(new List<int> { id },dbModel);
            return id;
        }
        /**
         * 多个对象Id删除
         * */
        public virtual int Delete(List <int> ids, DbContext dbModel)
        {

            foreach (int id in ids)
            {
                // Builds a stub holding only the Id, which needs a public parameterless
                // constructor on T. Attach followed by Remove marks it Deleted, so EF issues a
                // DELETE by key without loading the row. In EF, a delete that affects no row makes
                // SaveChanges throw.
                T tt = (T)Activator.CreateInstance(typeof(T));
                tt.Id = id;
                S tInstance = ToOrm(tt);
                dbModel.Set<S>().Attach(tInstance);
                dbModel.Set<S>().Remove(tInstance);
            }
            // One SaveChanges removes all listed ids together; the return value is the number of
            // ids passed in.
            dbModel.SaveChanges();
            return ids.Count;
        }
        /** 
         * 根据条件参数封装实体为字典集合
         * */

        public virtual Dictionary<int, T> ToDictionary(QueryParam param,DbContext dbModel)
        {
            // Uses the unpaged query with its filters and order, keyed by Id; two results with the
            // same Id would make Dictionary.Add throw.
            Dictionary<int, T> res = new Dictionary<int, T>();
            List<T> ts=QueryByParam(param,dbModel);
            ts.ForEach(x => res.Add(x.Id,x));
            return res;
        }
    }
}
