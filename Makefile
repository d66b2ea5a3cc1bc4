# Builds both programs and the install package into out/package, and the stand-in player into
# out/Program Files (x86)/Windows Media Player; `make test` runs the tests on them.
all:
	dotnet build 001_NorraNia -o out/package
	dotnet build 002_TORTERIX -o out/package
	dotnet build stubs/wmplayer -o "out/Program Files (x86)/Windows Media Player"
	gcc -shared -fPIC -o out/package/libkernel32.so stubs/kernel32/kernel32.c
	cp "001_NorraNia/BRIVERIA Product Demo Movie.ico" 002_TORTERIX/AsNBProductInst.ini 002_TORTERIX/*.mp4 out/package

test: all
	xvfb-run -a dotnet test tests

.PHONY: all test
