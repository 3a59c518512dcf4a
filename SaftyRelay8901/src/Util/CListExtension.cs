/*
 * Extension that copies any sequence into a new List; the list is new but the elements are the
 * same objects.
 */
using System.Collections.Generic;

namespace SaftyRelay8901.Util
{
    public static class CListExtension
    {
        /// <summary>
        /// 列表的浅拷贝（撤销/重做的快照）
        /// </summary>
        public static List<T> Clone<T>(this IEnumerable<T> list)
        {
            return new List<T>(list);
        }
    }
}
