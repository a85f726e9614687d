// The example: runs the market scene for two simulated minutes and prints what happens.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zaltanix.IdleMarket.Model;

namespace IdleMarket.Example
{
    public static class Program
    {
        public static void Main()
        {
            var scene = MarketScene.Build();
            var market = scene.Market;
            // Twelve rounds of ten simulated seconds each; at Engine.Run's default 1/30 s, every
            // round is 300 steps.
            for (int second = 10; second <= 120; second += 10)
            {
                Engine.Run(10f);
                var states = new SortedDictionary<string, int>();
                // Probes ids 0 to 999 and skips those with no controller, so a person whose id
                // falls outside that range is never counted.
                for (int id = 0; id < 1000; id++)
                {
                    var person = scene.People.GetControllerFor(id);
                    if (person == null) continue;
                    var status = person.GetModel().status.ToString();
                    // Counts people per status, with the names kept sorted for printing.
                    states[status] = states.TryGetValue(status, out var count) ? count + 1 : 1;
                }
                MarketModel model = market.GetModel();
                Console.WriteLine($"t={second,3}s customers: {string.Join(", ", states.Select(s => s.Key + "=" + s.Value))}");
                Console.WriteLine($"       money={model.money:0.##} statistics: {string.Join(", ", model.statistics.Select(s => s.Key + "=" + s.Value))}");
            }
        }
    }
}
