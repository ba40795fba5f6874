/*
 * Extension methods that turn a collection of objects into ADO.NET tables by reflection, with one
 * column per public property of T and one row per item. ToDataSet wraps its single table in a
 * DataSet and copies every value as it is. ToDataTable unwraps generic property types and skips
 * null values.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Reflection;

static class clsMELVIFEN_PersistDataUtilies
{
    public static System.Data.DataSet ToDataSet<T>(this IList<T> list) //Convierte la respuesta del dataAccess a un DASa
    {
        System.Type elementType = typeof(T);
        System.Data.DataSet ds = new System.Data.DataSet();
        System.Data.DataTable t = new System.Data.DataTable();
        ds.Tables.Add(t);
        //add a column to table for each public property on T
        foreach (var propInfo in elementType.GetProperties())
        {
            // Each column takes the property's name and declared type, in the order GetProperties
            // returns them.
            t.Columns.Add(propInfo.Name, propInfo.PropertyType);
        }

        //go through each property on T and add each value to the table
        foreach (T item in list)
        {
            DataRow row = t.NewRow();
            foreach (var propInfo in elementType.GetProperties())
            {
                row[propInfo.Name] = propInfo.GetValue(item, null);
            }
            t.Rows.Add(row);
        }
        return ds;
    }

    public static DataTable ToDataTable<T>(this IEnumerable<T> collection)//Lista con nulos
    {
        DataTable tb = new DataTable("DataTable");
        Type t = typeof(T);
        PropertyInfo[] pi = t.GetProperties();

        foreach (PropertyInfo info in pi)
        {
            Type ColType = info.PropertyType;
            if (info.PropertyType.IsGenericType)
            {
                // For a generic type such as int? this takes the first type argument, so the
                // column is typed int.
                ColType = info.PropertyType.GetGenericArguments()[0];
            }
            tb.Columns.Add(info.Name, ColType);
        }

        foreach (T item in collection)
        {
            DataRow dr = tb.NewRow();
            dr.BeginEdit();
            foreach (PropertyInfo info in pi)
            {
                // Null values are not written, so those cells keep their DBNull default.
                if (info.GetValue(item, null) != null)
                {
                    dr[info.Name] = info.GetValue(item, null);
                }
            }
            dr.EndEdit();
            tb.Rows.Add(dr);
        }

        return tb;

    }

}
