using System;

//アクション名定義Attribute
public class ActionNameAttribute : System.Attribute
{
    //アクション名定義Attributeのコンストラクタ
    public ActionNameAttribute(string name)
    {
        //作成時に引数で指定したnameを
        //PublicプロパティのNameに格納(代入)する
        this.Name = name;
    }

    //アクション名を取得出来るInstanceプロパティ  
    public string Name { get; set; }
}
