/*
 * Declares a component whose only member is an empty public constructor.
 */
using UnityEngine;

public class FontManager : RTComponent 
{

    public FontManager()
    {
       
    }

}
