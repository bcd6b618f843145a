/*
 * Command that, when executed, queues its key on the referenced AttentionSign. NameGameobject
 * names its object from the order, the prefix, the word Attention, the key (or Null when it is
 * null) and the unique ending.
 */
using UnityEngine;

public class AddAttentionKeyCommand : Command
{
    public AttentionSign attentionSign;
    public string key = "The key";

    protected override void Execute(Context context)
    {
        base.Execute(context);

        attentionSign.AddAttentionKey(key);
    }
    public override void NameGameobject()
    {
        base.NameGameobject();
        string name = string.Empty;
        if(key == null)
        {
            name = "Null";
        }else
        {
            name = key;
        }
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Attention"+name+namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }
}
