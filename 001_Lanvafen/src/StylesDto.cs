/*
 * Holds a Config list of goods styles, marked Serializable so serializers can fill it.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using System;

[Serializable]
public class StylesDto
{
    public List<GoodsStyle> Config;    
}
