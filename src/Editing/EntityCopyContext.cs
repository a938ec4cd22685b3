namespace Editing {
    /// <summary>
    /// The context a copier is given for a run of copies. The model's entities share nothing but
    /// named items (layers, line types, text styles, blocks), which a copier finds in the target
    /// by name, so the context carries no data of its own.
    /// </summary>
    internal class EntityCopyContext {
    }
}
