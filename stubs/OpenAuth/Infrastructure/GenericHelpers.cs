// Stand-in for the permission library's Infrastructure.GenericHelpers and TreeItem<T> (no registry
// serves the library): the tree that HomeController builds from the signed-in user's modules.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure
{
    public class TreeItem<T>
    {
        public T Item { get; set; }

        public IEnumerable<TreeItem<T>> Children { get; set; }
    }

    public static class GenericHelpers
    {
        /// <summary>
        /// The items whose parent is rootId (by default those without a parent: null or empty), each
        /// with its children below it.
        /// </summary>
        public static IEnumerable<TreeItem<T>> GenerateTree<T, K>(this IEnumerable<T> collection,
            Func<T, K> idSelector, Func<T, K> parentIdSelector, K rootId = default(K))
        {
            var list = collection.ToList();
            return list.Where(u => IsChildOf(parentIdSelector(u), rootId))
                .Select(c => new TreeItem<T>
                {
                    Item = c,
                    Children = list.GenerateTree(idSelector, parentIdSelector, idSelector(c))
                }).ToList();
        }

        private static bool IsChildOf<K>(K parentId, K rootId)
        {
            if (rootId == null || string.IsNullOrEmpty(rootId.ToString()))
            {
                return parentId == null || string.IsNullOrEmpty(parentId.ToString());
            }
            return rootId.Equals(parentId);
        }
    }
}
