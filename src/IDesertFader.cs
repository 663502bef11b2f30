/*
 * Marks the objects on the desert map that can be faded, such as quest sites.
 */
public interface IDesertFader {
}
