/*
 * Base for recipe types: a number, name, timestamp and volume, with each subclass supplying its
 * own byte encoding through ToRaw.
 */
using System;

namespace Tone.Machine.Legacy
{
    public abstract class Recipe
    {
        protected const int maxNameLength = 255;
        protected const int maxDataPoints = 1024;

        public int Number { get; set; }

        public string Name { get; set; } = "";

        public string TimeStamp { get; set; } = "";

        public int Volume { get; set; }

        public Recipe()
        {
            Name = "undefined";
            Number = 0;
            DateTime time = DateTime.Now;
            // Twelve characters, as both ToRaw methods require.
            TimeStamp = time.ToString("yyMMddHHmmss");
            Volume = 0;
        }

        public abstract byte[] ToRaw();
    }
}
