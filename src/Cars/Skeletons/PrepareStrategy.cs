/*
 * Base for the steps Skeleton.Prepare runs, in order, on the assembled car.
 */
namespace Cars.Skeletons
{
	public abstract class PrepareStrategy {
		public abstract void Prepare (Car car);
	}
}
