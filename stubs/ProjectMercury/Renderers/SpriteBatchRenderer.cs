// Stand-in for the ProjectMercury particle library, written for the MonoGame port of Laser Logic.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectMercury.Renderers
{
    /// <summary>
    /// Draws each particle as a soft round dot with its own SpriteBatch.
    /// Does nothing until LoadContent has been called.
    /// </summary>
    public class SpriteBatchRenderer : Renderer
    {
        private const int DotSize = 16;

        private SpriteBatch spriteBatch;
        private Texture2D dot;

        public IGraphicsDeviceService GraphicsDeviceService { get; set; }

        public override void LoadContent(ContentManager content)
        {
            GraphicsDevice device = GraphicsDeviceService.GraphicsDevice;
            spriteBatch = new SpriteBatch(device);

            // A white dot whose (premultiplied) alpha falls off towards the edge.
            var pixels = new Color[DotSize * DotSize];
            float radius = DotSize / 2f;
            for (int y = 0; y < DotSize; y++)
                for (int x = 0; x < DotSize; x++)
                {
                    float d = Vector2.Distance(new Vector2(x + 0.5f, y + 0.5f), new Vector2(radius)) / radius;
                    pixels[y * DotSize + x] = Color.White * MathHelper.Clamp(1f - d, 0f, 1f);
                }
            dot = new Texture2D(device, DotSize, DotSize);
            dot.SetData(pixels);
        }

        public override void RenderEffect(ParticleEffect effect)
        {
            if (spriteBatch == null || effect == null || effect.Particles.Count == 0)
                return;

            var origin = new Vector2(DotSize / 2f);
            float scale = effect.ReleaseScale / DotSize;
            spriteBatch.Begin(SpriteSortMode.Deferred, effect.Additive ? BlendState.Additive : BlendState.AlphaBlend);
            foreach (ParticleEffect.Particle p in effect.Particles)
                spriteBatch.Draw(dot, p.Position, null, effect.ColourOf(p), 0f, origin, scale, SpriteEffects.None, 0f);
            spriteBatch.End();
        }
    }
}
