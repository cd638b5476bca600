/*
 * Loads the column-definition rows of a table and keeps them in the application cache. The rows
 * come either from a direct SQL Server connection queried with Dapper or from the web API gateway.
 */
using Dapper;
using HungwinLibrary.Form;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;

namespace OptionSmartTrade.Shared.Base;

public class MyColumnDefine : HungwinLibrary.Form.ColumnDefine
{
    public static List<ColumnDefineEntity> SetList1(AppCache appCache, string sysName, string connStr, string tableName, string dbManagerSelect, WebApiDbManager webApiDbManager)
    {
        // The cache key is fixed, so once any table has been loaded, every later call returns that
        // cached list whatever tableName is passed.
        string cacheIdName = "ColumnDefine";
        if (appCache.IsSet(cacheIdName))
        {
            list = (List<ColumnDefineEntity>)appCache.Get(cacheIdName);
        }
        else
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append($"SELECT * FROM {tableName}");
            if (dbManagerSelect == "dbManager")
            {
                using (var conn = new System.Data.SqlClient.SqlConnection(connStr))
                {
                    list = conn.Query<ColumnDefineEntity>(sbSql.ToString()).ToList() ;
                }
            }
            else if (dbManagerSelect == "webApiDbManager")
            {
                list = webApiDbManager.CallApiGatewayData<ColumnDefineEntity>(sbSql.ToString(), new ExpandoObject());
            }
            else
            {
                // Any DbManagerSelect value other than the two known ones throws, and nothing is
                // cached.
                throw new Exception(SysMessage.QueryParameterError);
            }

            appCache.Set(cacheIdName, list);

        }
        return list;
    }

}
