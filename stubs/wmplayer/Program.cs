// Stand-in for Windows Media Player: says which file it plays and whether full screen, or that it cannot
// find the file. It decodes nothing.
using System;
using System.IO;
using System.Linq;

namespace wmplayer
{
    static class Program
    {
        static int Main(string[] args)
        {
            bool fullScreen = args.Contains("/fullscreen", StringComparer.OrdinalIgnoreCase);
            string movie = args.Except(new[] { "/fullscreen" }, StringComparer.OrdinalIgnoreCase).FirstOrDefault();
            if (movie == null || !File.Exists(movie))
            {
                Console.WriteLine("Windows Media Player cannot find the file {0}", movie);
                return 1;
            }
            Console.WriteLine("Windows Media Player plays {0}{1}", movie, fullScreen ? " full screen" : "");
            return 0;
        }
    }
}
