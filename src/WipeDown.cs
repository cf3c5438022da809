/*
 * Animates an image in two phases at 3 pixels per update: a growing top slice is drawn, then a
 * shrinking slice moves down until the image is hidden. start begins it; update and draw do
 * nothing before start or after it ends.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LaserLogic
{
  public class WipeDown
  {
    private Texture2D t2dImage;
    private int wipeDownToShow = -1;
    private int wipeDownMove;

    public WipeDown(Texture2D image)
      {
      t2dImage = image;
      }

    public void start()
      {
      wipeDownToShow = 0;
      wipeDownMove = 0;
      }

    public void update()
      {
      int speed = 3;
      
      if (wipeDownToShow == -1) return;
      
      // For a 10-pixel image, wipeDownToShow goes 3, 6, 9, then clamps to 10; wipeDownMove then
      // goes 3, 6, 9, 12, and 12 > 10 hides it.
      if (wipeDownToShow < t2dImage.Height)
        {        
        wipeDownToShow += speed;
        if (wipeDownToShow > t2dImage.Height) { wipeDownToShow = t2dImage.Height; return; }
        }
      else 
        {
        wipeDownMove += speed; 
        if (wipeDownMove > t2dImage.Height) wipeDownToShow = -1;
        }
      }

    public void draw(SpriteBatch spriteBatch, int x, int y)
      {
      if (wipeDownToShow == -1) return;

      // While moving, the slice size is the image height minus the distance moved.
      if (wipeDownMove > 0)
        {
        DrawHelper.drawTopSlice(spriteBatch, t2dImage, x, y + wipeDownMove, t2dImage.Height - wipeDownMove, Color.White);
        return;
        }

      DrawHelper.drawTopSlice(spriteBatch, t2dImage, x, y, wipeDownToShow, Color.White);
      }
   }
}
