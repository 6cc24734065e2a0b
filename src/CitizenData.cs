/*
 * Holds one citizen's display strings: image, name, family count and taxes. The household link is
 * set only by the second constructor and stays null with the first.
 */
namespace Archmage {
public class CitizenData {

    public string image;
    public string name;
    public string familyCount;
    public string taxes;

    /// <summary>
    /// Rows built from this data need it for hover, click and greying.
    /// </summary>
    public Household household;

    public CitizenData(string image, string name, string familyCount, string taxes)
    {
        this.image = image;
        this.name = name;
       
        this.familyCount = familyCount;
        this.taxes = taxes;
        
    }

    public CitizenData(string image, string name, string familyCount, string taxes, Household household)
    {
        this.image = image;
        this.name = name;
        
        this.familyCount = familyCount;
        this.taxes = taxes;
        this.household = household;
    }
}
}
