// Stand-in for 2D Toolkit: sprites and sprite collections, kept as state (colour, sprite), nothing drawn.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteDefinition
{
    public string name;
}

// A collection of sprite definitions; a name that it lacks is added as a blank placeholder (the art is missing).
public class tk2dSpriteCollectionData : UnityEngine.Object
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

    public int GetSpriteIdByName(string name)
    {
        return Array.FindIndex(spriteDefinitions, definition => definition.name == name);
    }

    internal int GetOrAddSpriteId(string name)
    {
        int spriteId = GetSpriteIdByName(name);
        if (spriteId >= 0)
        {
            return spriteId;
        }
        Array.Resize(ref spriteDefinitions, spriteDefinitions.Length + 1);
        spriteDefinitions[spriteDefinitions.Length - 1] = new tk2dSpriteDefinition { name = name };
        return spriteDefinitions.Length - 1;
    }
}

public abstract class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor
    {
        LowerLeft, LowerCenter, LowerRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        UpperLeft, UpperCenter, UpperRight
    }

    [SerializeField] private tk2dSpriteCollectionData _collection;
    [SerializeField] private int _spriteId;
    [SerializeField] private Color _color = Color.white;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public tk2dSpriteCollectionData Collection
    {
        get
        {
            if (_collection == null)
            {
                _collection = new tk2dSpriteCollectionData();
            }
            return _collection;
        }
        set { _collection = value; }
    }

    public int spriteId
    {
        get { return _spriteId; }
        set { _spriteId = value; }
    }

    // The shown sprite's definition; null while the id is outside the collection.
    public tk2dSpriteDefinition CurrentSprite
    {
        get
        {
            var definitions = Collection.spriteDefinitions;
            return _spriteId >= 0 && _spriteId < definitions.Length ? definitions[_spriteId] : null;
        }
    }

    public void SetSprite(int newSpriteId)
    {
        spriteId = newSpriteId;
    }

    public void SetSprite(string spriteName)
    {
        spriteId = Collection.GetOrAddSpriteId(spriteName);
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
    [SerializeField] private Rect _clipRect = new Rect(0, 0, 1, 1);

    // The shown part of the sprite, in 0..1 of its size.
    public Rect ClipRect
    {
        get { return _clipRect; }
        set { _clipRect = value; }
    }
}

public class tk2dTiledSprite : tk2dBaseSprite
{
    [SerializeField] private Vector2 _dimensions = new Vector2(50, 50);

    // The tiled area's size in pixels.
    public Vector2 dimensions
    {
        get { return _dimensions; }
        set { _dimensions = value; }
    }
}
