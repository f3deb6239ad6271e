/*
 * Resizes a list in place to exactly count items: a null list is created, extra items are removed
 * from the end, and missing ones are filled with new instances of T.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 数组扩充
/// </summary>
public class ArrayUtils {

    public static void InitList<T>( ref List<T> list , int count ) {
        if ( list == null ) {
            list = new List<T>();
        }
        if ( list.Count > count ) {
            for ( int i = list.Count - count; i > 0; i -- ) {
                list.RemoveAt( list.Count - 1 );
            }
        } else {
            Type type = typeof( T );
            int len = count - list.Count;
            for ( int i = 1; i <= len; i ++ ) {
                // Activator.CreateInstance needs a public parameterless constructor on T; value
                // types get their default value.
                T child = ( T )Activator.CreateInstance( type );
                list.Add( child );
            }
        }

    }

}
