using UnityEngine;
using com.torvinex.pangolin.config;

public static class VehicleSpriteUtil
{
    // A skin swaps the sprite; the livery mask and the player vehicle's specular map go to the
    // material, which tints the masked parts.
    public static void SetupColours(SpriteRenderer renderer, VehicleTemplate template, string skin, LiveryItem livery)
    {
        if (!string.IsNullOrEmpty(skin))
        {
            renderer.sprite = ResourceCache.Load<Sprite>(skin);
        }

        if (livery != null && !string.IsNullOrEmpty(livery.mask))
        {
            renderer.material.SetTexture("_MaskTex", ResourceCache.Load<Texture2D>(livery.mask));
        }

        PlayerVehicleTemplate player = template as PlayerVehicleTemplate;
        if (player != null && !string.IsNullOrEmpty(player.specular))
        {
            renderer.material.SetTexture("_SpecularTex", ResourceCache.Load<Texture2D>(player.specular));
        }
    }
}
