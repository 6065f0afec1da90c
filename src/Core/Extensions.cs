/*
 * NGUI widget helpers: assign a sprite at native size, fit a widget into a target box while
 * keeping its aspect ratio, and swap a texture loaded from Resources/icons.
 */
using UnityEngine;
using Core;

namespace Core
{
	public static class Extensions
	{
		public static void setSprite(this UISprite image, UIAtlas atlas, string spriteName)
		{
			image.atlas = atlas;
			image.spriteName = spriteName;
            image.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			image.MakePixelPerfect();
		}

        public static void setWidgetRes(this UIWidget image, UIWidget template, int border = 0)
        {
            image.setWidgetRes(template.width, template.height, border);
        }

        public static void setWidgetRes(this UIWidget image, int width, int height, int border = 0)
        {
            image.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            image.MakePixelPerfect();
            
            // Fits along the axis with less spare room: a native 100x50 widget into 200x200 has
            // 100 vs 150 spare, so width becomes 200 minus border and height follows at 100.
            if (width - image.width <= height - image.height)
            {
                image.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                image.width = width - border;
            }else{
                image.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                image.height = height - border;
            }
        }

        public static void changeTexture(this UITexture texture, string name)
        {
            var tmp = Resources.Load("icons/" + name) as Texture;

            // A missing texture is only logged, and mainTexture is still set to null.
            if(tmp == null)
            {
                Debug.LogWarning("Cannot load texture icons/" + name);
            }
            texture.mainTexture = tmp;
        }
	}
}
