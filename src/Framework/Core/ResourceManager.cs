/*
 * Loads assets from Resources synchronously and caches them by path. Single assets go into one
 * dictionary, and sprite sheets become maps from path to sprite name to sprite. Get and GetSprite
 * read those caches, and GetSprite falls back to loading a single sprite directly when the sheet
 * or name is not cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Client.Framework.Core
{
    /// <summary>Resources配下のアセットを読み込んで保持します。</summary>
    public class ResourceManager : GameSingleton<ResourceManager>
    {
        private Dictionary<string, UnityEngine.Object> assets = new Dictionary<string, UnityEngine.Object>();
        private Dictionary<string, Dictionary<string, Sprite>> spriteSheets = new Dictionary<string, Dictionary<string, Sprite>>();

        /// <summary>アセットを読み込みます。</summary>
        public void Loads<T>(params string[] paths) where T : UnityEngine.Object
        {
            foreach (var path in paths)
            {
                // Loading a path again overwrites its entry, and if Resources finds nothing the
                // stored value is null.
                this.assets[path] = Resources.Load<T>(path);
            }
        }

        /// <summary>スプライトシートを読み込み、スプライト名で引けるようにします。</summary>
        public void LoadSpriteSheets(params string[] paths)
        {
            foreach (var path in paths)
            {
                var sprites = new Dictionary<string, Sprite>();
                foreach (var sprite in Resources.LoadAll<Sprite>(path))
                {
                    // Sprites with the same name in one sheet collapse to the last one returned.
                    sprites[sprite.name] = sprite;
                }
                this.spriteSheets[path] = sprites;
            }
        }

        /// <summary>テキストアセットを読み込みます。</summary>
        public void LoadTextAssets(params string[] paths)
        {
            this.Loads<TextAsset>(paths);
        }

        /// <summary>読み込み完了でcallbackを呼びます。読み込みは同期なので即座に呼びます。</summary>
        public void ResourcesLoaded(Action callback)
        {
            // Every load above finishes before it returns, so the callback can run at once.
            callback();
        }

        /// <summary>読み込み済みのアセットを取得します。</summary>
        public T Get<T>(string path) where T : UnityEngine.Object
        {
            UnityEngine.Object asset;
            this.assets.TryGetValue(path, out asset);
            // Returns null both for a path never loaded and for an asset of another type, because
            // "as" yields null on a type mismatch.
            return asset as T;
        }

        /// <summary>シートからスプライトを取得します。絵が無ければnameという名前の空のスプライトを返します。</summary>
        public Sprite GetSprite(string sheet, string name)
        {
            Dictionary<string, Sprite> sprites;
            Sprite sprite;
            if (this.spriteSheets.TryGetValue(sheet, out sprites) && sprites.TryGetValue(name, out sprite))
            {
                return sprite;
            }
            // The fallback path joins sheet and name with a slash, so sheet "Icons" and name
            // "coin" loads "Icons/coin".
            sprite = Resources.Load<Sprite>(sheet + "/" + name);
            sprite.name = name;
            return sprite;
        }
    }
}
