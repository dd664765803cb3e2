/*
 * Contract for what a shop entry shows: name, info and description texts with their SVG icons, a
 * cost, an item graphic, and a wide background graphic.
 */
using SVGImporter;

public interface IShopItem
{
    string GetName();
    string GetInfo();
    SVGAsset GetInfoIcon();
    string GetDescription();
    SVGAsset GetDescriptionIcon();
    float GetCost();
    SVGAsset GetItemGraphic();
    SVGAsset GetWideBackground();
}
