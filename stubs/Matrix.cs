// Small working replacement for the outside Matrix class, written from Spline's calls alone.
public class Matrix {
	double[,] values;
	
	Matrix(int rows, int cols) {
		values = new double[rows, cols];
	}
	
	public double this[int row, int col] {
		get { return values[row, col]; }
		set { values[row, col] = value; }
	}
	
	public static Matrix ZeroMatrix(int rows, int cols) {
		return new Matrix(rows, cols);
	}
	
	// The plain matrix product a * b
	public static Matrix StupidMultiply(Matrix a, Matrix b) {
		int rows = a.values.GetLength(0);
		int cols = b.values.GetLength(1);
		int inner = b.values.GetLength(0);
		Matrix product = ZeroMatrix(rows, cols);
		for (int i = 0; i != rows; i++) {
			for (int j = 0; j != cols; j++) {
				for (int k = 0; k != inner; k++)
					product[i, j] += a[i, k] * b[k, j];
			}
		}
		return product;
	}
}
