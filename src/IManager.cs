/*
 * Marks the water and health models, which StatsManager tells apart by reference when one of them
 * runs empty or comes back.
 */
public interface IManager {
}
