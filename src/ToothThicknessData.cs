using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// The data that a tooth thickness calculation of a mesh takes, one item for pinion and wheel.
    /// </summary>
    public sealed class ToothThicknessData
    {
        public List<Item> Items { get; } = new List<Item>();

        public void AddOneItem(string description, string symbol, object pinionValue, object wheelValue) =>
            Items.Add(new Item(description, symbol, pinionValue, wheelValue));

        public sealed class Item
        {
            public Item(string description, string symbol, object pinionValue, object wheelValue)
            {
                Description = description;
                Symbol = symbol;
                PinionValue = pinionValue;
                WheelValue = wheelValue;
            }

            public string Description { get; }

            public string Symbol { get; }

            public object PinionValue { get; }

            public object WheelValue { get; }
        }
    }
}
