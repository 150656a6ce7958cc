// Small working replacement for the sprite-sheet runtime of the XNA sprite-sheet sample, which is
// not available here: one texture holding named frames. Only the members that the game calls exist.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SpriteSheetRuntime
{
    public class SpriteSheet
    {
        private readonly List<Rectangle> rectangles = new List<Rectangle>();
        private readonly Dictionary<string, int> names = new Dictionary<string, int>();

        public Texture2D Texture { get; private set; }

        public Rectangle SourceRectangle(int index)
        {
            return rectangles[index];
        }

        public int GetIndex(string name)
        {
            return names[name];
        }

        /// <summary>
        /// Reads the texture, then the frame count and each frame's name and rectangle.
        /// </summary>
        public class Reader : ContentTypeReader<SpriteSheet>
        {
            protected override SpriteSheet Read(ContentReader input, SpriteSheet existingInstance)
            {
                SpriteSheet sheet = new SpriteSheet();
                sheet.Texture = input.ReadObject<Texture2D>();
                int count = input.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    sheet.names.Add(input.ReadString(), i);
                    sheet.rectangles.Add(new Rectangle(input.ReadInt32(), input.ReadInt32(), input.ReadInt32(), input.ReadInt32()));
                }
                return sheet;
            }
        }
    }
}
