/*
 * Exposes a result list, its count as text, page count and keys.
 */
using System.Collections.Generic;

namespace Search
{
    public interface IResList
    {
        List<Result> GetList();

        string GetResCount();

        int GetPages();

        List<string> GetKeys();
    }
}
