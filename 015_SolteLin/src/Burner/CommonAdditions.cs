namespace SolteLin.Burner {
}
