/*
 * The FenladexUnity namespace, which AudioPlayer and the level achievement detectors import. They
 * use nothing from it, but a namespace exists only with a type in it, so it holds this empty class.
 */
namespace FenladexUnity
{
    static class NamespaceMarker
    {
    }
}
