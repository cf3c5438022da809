// Stand-in for the ProjectMercury particle library, written for the MonoGame port of Laser Logic.
using Microsoft.Xna.Framework.Content;

namespace ProjectMercury.Renderers
{
    /// <summary>Draws the live particles of effects.</summary>
    public abstract class Renderer
    {
        public abstract void LoadContent(ContentManager content);

        public abstract void RenderEffect(ParticleEffect effect);
    }
}
