/*
 * Base for config rows: Key() gives the table key (0 unless overridden), and DeserializeMember is
 * a post-load hook.
 */
using System;
namespace Assets.Config
{
    [Serializable]
    public abstract class ConfigDataBase
{
    public virtual uint Key()
    {
        return 0;
    }


    public virtual void DeserializeMember() {}
}
}
