/*
 * Holds one undo/redo history entry: an Operation and the entities it touched, kept in a
 * collection that is created on first use. The first entity is exposed as Entity. EntityEditor
 * keeps these entries on its undo and redo stacks.
 */
namespace CADImport.Professional
{
    /// <summary>
    /// Содержит элементы для сохранения истории (для undo/redo)
    /// </summary>
    public class RedoClass
    {
        /// <summary>
        /// Операция, которая произошла с объектом (см. enham Operation)
        /// </summary>
        public Operation operation;

        /// <summary>
        /// Коллекция объекта
        /// </summary>
        public CADEntityCollection entityCollection = null;

        /// <summary>
        /// The getter creates an empty collection on first use, so it never returns null. Setting
        /// null makes the next get create a fresh one.
        /// </summary>
        public CADEntityCollection EntityCollection
        {
            get
            {
                if (entityCollection == null)
                {
                    entityCollection = new CADEntityCollection();
                }
                return entityCollection;
            }
            set
            {
                entityCollection = value;
            }
        }

        /// <summary>
        /// Reads the field rather than the property, so it never creates a collection. It returns
        /// null when the collection is missing or empty, and in that case the setter does nothing.
        /// </summary>
        public CADEntity Entity
        {
            get
            {
                if (entityCollection != null)
                {
                    if (entityCollection.Count != 0)
                        return entityCollection[0];
                }
                return null;
            }
            set
            {
                if (entityCollection != null)
                {
                    if (entityCollection.Count != 0)
                        entityCollection[0] = value;
                }
            }
        }

        public void AddEntityToCollect(CADEntity ent)
        {
            // Going through EntityCollection first makes sure the field is non-null before the Add
            // below. An entity with the same Handle is removed first, so each handle appears at
            // most once.
            if (EntityCollection[ent.Handle] != null)
            {
                EntityCollection.Remove(ent.Handle);
            }
            entityCollection.Add(ent);
        }

        public RedoClass()
        {
        }
    }
}
