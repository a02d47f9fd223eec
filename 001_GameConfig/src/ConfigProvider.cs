/*
 * Builds the config tables on first access to Tables, loading each table file's bytes as a
 * TextAsset through the resource module.
 */
using AlkaidEngine;
using GameBase;
using UnityEngine;
using Luban;

public class ConfigProvider : Singleton<ConfigProvider>
{
    private bool _init = false;

    private GameConfig.Tables _tables;
    public GameConfig.Tables Tables
    {
        get
        {
            if (!_init)
            {
                Load();
            }

            return _tables;
        }
    }

    public void Load()
    {
        // Each call rebuilds every table from the assets, including direct calls after init.
        _tables = new GameConfig.Tables(file => LoadByteBuf(file));
        _init = true;
    }

    private ByteBuf LoadByteBuf(string file)
    {
        return new ByteBuf(ModuleLocator.Resource.LoadAsset<TextAsset>(file).bytes);
    }
}
