/*
 * Moves a finished image file to OutputPath as a progress step. An input path ending in .sdi has
 * .sdi swapped for .img first.
 */
using System;
using System.Windows.Threading;
using System.IO;

namespace ValleTec.Burning
{
    using ValleTec.Core;
	public class ImageMoveProgressItem : ProgressItem
	{
		public string InputPath { get; set; }
		public string OutputPath { get; set; }


        public override void OnStart()
        {
            base.OnStart();

            if (InputPath.EndsWith(".sdi"))
            {
                InputPath=InputPath.Replace(".sdi", ".img");
            }
            // File.Move throws when the destination exists, so any existing file there is deleted
            // first.
            if (File.Exists(OutputPath))
            {
                File.Delete(OutputPath);
            }
            File.Move(InputPath, OutputPath);

        }
    

    }
}
