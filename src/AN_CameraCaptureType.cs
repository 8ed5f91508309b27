public enum AN_CameraCaptureType {
    /// <summary>
    /// Thumbnail takes 0 implicitly, before FullSizePhoto's 1.
    /// </summary>
    Thumbnail,
    FullSizePhoto = 1,
}
