using Xamarin.Forms;

namespace Garvonia.CustomControls
{
    /// <summary>A search bar whose platform renderer draws no border.</summary>
    public class SearchBarWithoutBorders : SearchBar
    {
    }

    /// <summary>An entry whose platform renderer draws no border.</summary>
    public class EntryWithoutBorders : Entry
    {
    }
}
