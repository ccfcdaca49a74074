/*
 * Plain data record for one good: identifiers, name, price text, brand and sort details, SKU,
 * link.
 */
using UnityEngine;

public class GoodDetails
{
	public string Id;
	public string assetStyleId;
    public string Name;
    public string Price;
    public int BrandId;
    public string BrandName;
	public int BrandSortId;
	public string BrandSortName;
	public string SKU;
    public string Link;
}
