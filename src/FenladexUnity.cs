// The FenladexUnity namespace, imported by AudioPlayer and the level achievement detectors.
namespace FenladexUnity { }
