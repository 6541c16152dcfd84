// Stand-in for the NorvazoPromo cross-promotion plugin: there are no promos here; each call is printed.
public static class NorvazoPromo {
    public static void RemoveNorvaZoSquare () => UnityEngine.Debug.Log ("promo: RemoveNorvaZoSquare");
    public static void FetchNorvaZoSquare () => UnityEngine.Debug.Log ("promo: FetchNorvaZoSquare");
    public static void ShowNorvaZoSquare (int x, int y) => UnityEngine.Debug.Log ("promo: ShowNorvaZoSquare " + x + " " + y);
    public static void RequestNorvaZoPromo () => UnityEngine.Debug.Log ("promo: RequestNorvaZoPromo");
}
