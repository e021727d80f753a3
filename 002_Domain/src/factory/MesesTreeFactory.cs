/*
 * Groups dates into a year-to-months tree: each year gets one node and each month appears once per
 * year, stored as both key and value; days and times are dropped.
 */
using System;
using System.Collections.Generic;
using Domain.dto;

namespace Domain.factory
{
    public class MesesTreeFactory
    {
        public MesesTree Cria(IEnumerable<DateTime> datas) {
            MesesTree mesesTree = new MesesTree();
            mesesTree.Anos = new Dictionary<int, MesesTree.TAno>();

            foreach (DateTime data in datas) {
                // For a year not seen yet, the node returned by AddAno is the one used.
                MesesTree.TAno t = mesesTree.Anos.ContainsKey(data.Year) ? mesesTree.Anos[data.Year] : mesesTree.AddAno(data.Year);
                if (!t.Meses.ContainsKey(data.Month)) t.Meses.Add(data.Month, data.Month);
            }

            return mesesTree;
        }
    }
}
